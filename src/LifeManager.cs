/*
 * Lazily created singleton that keeps user ids in a give-life list and a request-life list.
 * EventAddSender fires with CheckGiveLife or CheckRequestLife only when an id is newly added, so
 * duplicates are ignored. SendMessage serialises the logged-in user and the receiver ids to JSON
 * and sends them as a life request of the given type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class LifeManager {
	private static LifeManager _instance;
	private List<string> _sendList = new List<string>();
	private List<string> _requestList = new List<string>();
	public static LifeManager instance {
		get{ 
			if (_instance == null) {
				_instance = new LifeManager ();
			}
			return _instance;
		}
	}

	public event Action<string, GameRequestType> EventAddSender;

	public void AddSender(string userId)
	{
		if (_sendList.Contains (userId)) {
			return;
		}
		_sendList.Add (userId);
		if (EventAddSender != null)
			EventAddSender(userId, GameRequestType.CheckGiveLife);
	}

	public void RemoveSender(string userId)
	{
		// Removing an absent id does nothing, so it may be added and announced again later.
		_sendList.Remove (userId);
	}

	public void AddRequester(string userId)
	{
		if (_requestList.Contains (userId)) {
			return;
		}
		_requestList.Add (userId);
		if (EventAddSender != null)
			EventAddSender(userId, GameRequestType.CheckRequestLife);
	}

	public void RemoveRequester(string userId)
	{
		_requestList.Remove (userId);
	}

	public void SendMessage(GameRequestType requestType,List<string> _list)
	{
		
		var status = new SendStatus();
		status.sender_id = LoginGame.instance.loginUserId;
		// An empty list still sends a request, with an empty receiver array.
		status.receiver_list = new FriendID[_list.Count];
		for (int i = 0; i < _list.Count; i++)
		{
			status.receiver_list[i] = new FriendID
			{
				id= _list[i]
			};
		}
		var request = new FBLifeRequest(requestType);
	
		request.content = JsonUtility.ToJson(status);
		request.Send();

	}
}
