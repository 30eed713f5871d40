// Stand-in for the GCM push plugin: Register issues a registration id, kept on the device, and reports it; toasts are logged.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class GCM
{
	static Action<string> onRegistered;
	static string IdFile { get { return Path.Combine(Application.persistentDataPath, "gcm-registration-id"); } }

	public static void Initialize() { }
	/// <summary>
	/// The error, message, unregistered and deleted-message callbacks are dropped and never called
	/// here, while the plugin calls them when those events happen.
	/// </summary>
	public static void SetErrorCallback(Action<string> callback) { }
	public static void SetMessageCallback(Action<Dictionary<string, object>> callback) { }
	public static void SetRegisteredCallback(Action<string> callback) { onRegistered = callback; }
	public static void SetUnregisteredCallback(Action<string> callback) { }
	public static void SetDeleteMessagesCallback(Action<int> callback) { }

	public static void Register(params string[] senderIds)
	{
		string registrationId = Guid.NewGuid().ToString("N");
		File.WriteAllText(IdFile, registrationId);
		Debug.Log("GCM registered with " + string.Join(",", senderIds ?? new string[0]));
		if (onRegistered != null) onRegistered(registrationId);
	}

	public static string GetRegistrationId() { return File.Exists(IdFile) ? File.ReadAllText(IdFile) : ""; }
	public static void ShowToast(string message) { Debug.Log("Toast: " + message); }
}
