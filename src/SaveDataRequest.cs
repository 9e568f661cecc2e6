/*
 * Posts the login type, the login id and a data string as the JSON content of a SaveData request.
 */
using UnityEngine;
public class ReqSaveData : ReqLoginInfo
{
    public string data;
}
public class SaveDataRequest : BaseGameRequest
{

    public SaveDataRequest(ReqSaveData saveDataInfo) : base(GameRequestType.SaveData, BestHTTP.HTTPMethods.Post)
    {
        content = JsonUtility.ToJson(saveDataInfo);
    }
}
