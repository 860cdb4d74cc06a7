using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sent to NotificationCenter observers as the one argument of their handler.
/// </summary>
public class Message
{
	public GameObject sender;
	public string name;
	public object data;

	public Message(GameObject sender, string name, object data)
	{
		this.sender = sender;
		this.name = name;
		this.data = data;
	}
}

/// <summary>
/// Named broadcasts: each observer of a name gets SendMessage(name, Message). Destroyed observers
/// are dropped.
/// </summary>
public static class NotificationCenter
{
	static Dictionary<string, List<GameObject>> _observers = new Dictionary<string, List<GameObject>>();

	public static void AddObserver(GameObject observer, string msgName)
	{
		List<GameObject> list;
		if (!_observers.TryGetValue(msgName, out list))
		{
			list = new List<GameObject>();
			_observers[msgName] = list;
		}
		if (!list.Contains(observer))
			list.Add(observer);
	}

	public static void SendMessage(GameObject sender, string msgName, object data = null)
	{
		List<GameObject> list;
		if (!_observers.TryGetValue(msgName, out list))
			return;
		list.RemoveAll(o => o == null);
		Message msg = new Message(sender, msgName, data);
		foreach (GameObject observer in list.ToArray())
			observer.SendMessage(msgName, msg, SendMessageOptions.DontRequireReceiver);
	}

	public static void Clear()
	{
		_observers.Clear();
	}
}
