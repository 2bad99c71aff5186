// Stand-in for the game's web API client (no server here): not reachable; every request is answered at once as not valid and not collected, from the request's own data.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// App.ApiRequester. The answer holds the request's data under the resource the path names
/// ("/api/subscriptions/..." gives "subscription") with "success", "validated" and "collected"
/// false.
/// </summary>
public class ApiRequester
{
	public bool Reachable()
	{
		return false;
	}

	public void DoPost(string path, Dictionary<string, object> data, Action<string, Dictionary<string, object>> callback)
	{
		callback("POST", NotValidAnswer("POST", path, data));
	}

	public void DoPut(string path, Dictionary<string, object> data, Action<string, Dictionary<string, object>> callback)
	{
		callback("PUT", NotValidAnswer("PUT", path, data));
	}

	private static Dictionary<string, object> NotValidAnswer(string method, string path, Dictionary<string, object> data)
	{
		Debug.Log("ApiRequester: " + method + " " + path + " answered not valid (no server)");
		string resource = path.Split('/')[2].TrimEnd('s');
		Dictionary<string, object> answer = new Dictionary<string, object>();
		answer.Add(resource, new Dictionary<string, object>(data));
		answer.Add("success", false);
		answer.Add("validated", false);
		answer.Add("collected", false);
		return answer;
	}
}
