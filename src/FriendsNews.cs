/*
 * Shows friends' life gifts and life requests as a list and polls the server for new ones. Pending
 * entries come from GoodsManager's paired _newsID and _newRequestType lists. InitFriend removes
 * from both lists every sender already in FBGetId or FBSendId, then builds one FBFriendInfo row
 * for each entry left. Update sends both life checks once a minute while isFBLogin holds.
 * CreateItem adds a row for each sender that LifeManager's EventAddSender reports; the handler is
 * attached in Awake and detached in OnDestroy.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using ClientCore;
using System;

public class FriendsNews : MonoBehaviour
{

	public GameObject listObj;
	public RectTransform mainContent;
	public GridLayoutGroup contentGridGroup;
	public ScrollRect scrollRect;

	int numRow;

	public static FriendsNews instance;

	void Awake()
	{
		instance = this;
		LifeManager.instance.EventAddSender += new Action<string,GameRequestType> (instance_EventAddSender);
	}
	void instance_EventAddSender (string senderId, GameRequestType requestType)
	{
		CreateItem (senderId, requestType);
	}

	void OnDestroy()
	{
		LifeManager.instance.EventAddSender -= instance_EventAddSender;
	}

	//检查新请求
	float _runTime = 0;
	/// <summary>
	/// Seconds between polls; the timer is reset to zero, so any time past 60 s in the frame that
	/// fires is dropped.
	/// </summary>
	float _tickSpan = 60;

	void Update()
	{
		//没有登录自动退出
		if (!LoginGame.instance.isFBLogin()) {
			return;
		}
		
		// The timer only advances while logged in.
		_runTime += Time.deltaTime;
		if (_runTime >= _tickSpan) {
			new CheckLifeRequest (GameRequestType.CheckGiveLife).Send ();
			
			new CheckLifeRequest (GameRequestType.CheckRequestLife).Send ();
			
			_runTime = 0;
		}
	}


	public void Init()
	{
		Clear();
		InitFriend();
	}

	void Clear()
	{
		// Passing true also finds rows on inactive children.
		FBFriendInfo[] itemClear = mainContent.GetComponentsInChildren<FBFriendInfo>(true);
		for (int i = 0; i < itemClear.Length; i++)
		{
			UnityEngine.Object.Destroy(itemClear[i].gameObject);
		}
	}

// 初始化挂在上面的对象
	void InitFriend()
	{
		UnityEngine.Debug.Log ("初始化游戏中好友新消息!");

		int newNum = 0;
		List<string> uesridList = new List<string>();

		for (int i = 0; i < ClientCore.TSingleton<GoodsManager>.Singleton._newsID.Count; i++)
		{
			if(GameRecord.User.FBGetId.Contains(ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]))
			{
				if(!uesridList.Contains(ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]))
				{
					uesridList.Add(ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]);
				}
			}
			
			if(GameRecord.User.FBSendId.Contains(ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]))
			{
				if(!uesridList.Contains(ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]))
				{
					uesridList.Add(ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]);
				}
			}
		}

		// Each entry of these friends goes with its own type, so the two lists stay paired.
		for (int i = 0; i < uesridList.Count; i++)
		{
			// The loop removes every occurrence, so a sender listed three times leaves both lists
			// three entries shorter. The change stays in the shared GoodsManager lists for later
			// calls.
			while(ClientCore.TSingleton<GoodsManager>.Singleton._newsID.Contains(uesridList[i]))
			{
				int index = ClientCore.TSingleton<GoodsManager>.Singleton._newsID.IndexOf(uesridList[i]);
				ClientCore.TSingleton<GoodsManager>.Singleton._newsID.RemoveAt(index);
				ClientCore.TSingleton<GoodsManager>.Singleton._newRequestType.RemoveAt(index);
			}
		}


		// If the two lists differ in length, newNum stays 0 and no rows are built.
		if (ClientCore.TSingleton<GoodsManager>.Singleton._newsID.Count == ClientCore.TSingleton<GoodsManager>.Singleton._newRequestType.Count)
		{
			newNum = ClientCore.TSingleton<GoodsManager>.Singleton._newsID.Count;
		}

		for (int i = 0; i < newNum; i++)
		{
			GameObject go = UnityEngine.Object.Instantiate(listObj);
			go.transform.SetParent(mainContent);
			// SetParent keeps the world transform, so the scale is set back to one under the
			// content.
			go.transform.localScale = Vector3.one;
			// The FbInfoDic indexer throws KeyNotFoundException for an id with no name entry.
			go.GetComponent<FBFriendInfo>().NameText.text = LoginGame.instance.FbInfoDic[ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]];
			go.GetComponent<FBFriendInfo>().gameRequestType = ClientCore.TSingleton<GoodsManager>.Singleton._newRequestType[i];
			// Other request types keep the template's NewsText.
			if(go.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.SendLife)
			{
				go.GetComponent<FBFriendInfo>().NewsText.text = "has send you one life";
			}
			else if(go.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.RequestLife)
			{
				go.GetComponent<FBFriendInfo>().NewsText.text = "has ask you one life";
			}

			go.GetComponent<FBFriendInfo>().FBid = ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i];
			go.GetComponent<FBFriendInfo>().FBname = LoginGame.instance.FbInfoDic[ClientCore.TSingleton<GoodsManager>.Singleton._newsID[i]];
			go.GetComponent<FBFriendInfo>().RegisterEvent();
		}
		
		// Ceil of an int returns it unchanged, so each message takes a row. For example, 3 rows
		// with spacing.y 10 give 10 * 4 + 131 * 3 = 433.
		numRow = (int)Mathf.Ceil(newNum);
		mainContent.sizeDelta = new Vector2(mainContent.sizeDelta.x, contentGridGroup.spacing.y * (numRow + 1) + 131 * numRow);
	}

	//消息来了
	void CreateItem(string senderId, GameRequestType requestType)
	{
		string senderName = LoginGame.instance.FbInfoDic[senderId];

		GameObject go = UnityEngine.Object.Instantiate(listObj);
		go.transform.SetParent(mainContent);
		go.transform.localScale = Vector3.one;
		go.GetComponent<FBFriendInfo>().NameText.text = senderName;
		go.GetComponent<FBFriendInfo>().gameRequestType = requestType;
		// Unlike InitFriend, the text here depends on CheckGiveLife and CheckRequestLife, and the
		// content height is not updated.
		if (go.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.CheckGiveLife) {
			go.GetComponent<FBFriendInfo>().NewsText.text = "has send you one life";
		} else if (go.GetComponent<FBFriendInfo>().gameRequestType == GameRequestType.CheckRequestLife) {
			go.GetComponent<FBFriendInfo>().NewsText.text = "has ask you one life";
		}

		go.GetComponent<FBFriendInfo>().FBid = senderId;
		go.GetComponent<FBFriendInfo>().FBname = senderName;
		go.GetComponent<FBFriendInfo>().RegisterEvent ();
	}

}
