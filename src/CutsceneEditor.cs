/*
 * Loads all game tables through the TableDB singleton when this component's Awake runs.
 */
using UnityEngine;

public class CutsceneEditor : MonoBehaviour
{
    private void Awake()
    {
        ClientCore.TSingleton<ClientCore.TableDB>.Singleton.LoadTables();
    }
}
