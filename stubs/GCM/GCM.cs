// Stand-in for the GCM (Google Cloud Messaging) push-notification plugin: keeps the callbacks it is
// given; registering answers through the registered callback with an id made from the sender ids.
using System;
using System.Collections.Generic;

public static class GCM
{
	static Action<string> errorCallback;
	static Action<Dictionary<string, object>> messageCallback;
	static Action<string> registeredCallback;
	static Action<string> unregisteredCallback;
	static Action<int> deleteMessagesCallback;

	public static void Initialize() { }

	public static void SetErrorCallback(Action<string> callback) { errorCallback = callback; }
	public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { messageCallback = callback; }
	public static void SetRegisteredCallback(Action<string> callback) { registeredCallback = callback; }
	public static void SetUnregisteredCallback(Action<string> callback) { unregisteredCallback = callback; }
	public static void SetDeleteMessagesCallback(Action<int> callback) { deleteMessagesCallback = callback; }

	/// <summary>Registers for pushes; the registration id is "reg:" followed by the sender ids.</summary>
	public static void Register(string[] senderIds)
	{
		if (registeredCallback != null)
			registeredCallback("reg:" + string.Join(",", senderIds));
	}
}
