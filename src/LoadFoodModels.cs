/*
 * Spawns the food prefab named by the foods table row at foodID minus 10000 and places it at
 * foodPosition.
 */
using UnityEngine;
using ClientCore;
using CinemaDirector;

[CutsceneItem("Match3", "LoadFoodModels", CutsceneItemGenre.GlobalItem)]
public class LoadFoodModels : CinemaCamearaEvent
{
	public int foodID;

	public Vector3 foodPosition;

	public override void Trigger()
	{
		GameObject food = RPrefab.instance.Instantiate("Prefabs/Food/", TSingleton<TableDB>.Singleton.FoodsTable[foodID -10000].m_PictureName);
		food.transform.position = foodPosition;
	}
}
