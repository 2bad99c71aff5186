// Stand-in for the game server's client (no server here): a data flush is answered with the player data the client sent; the awards are those a test has queued, else none.
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// A data flush sends the player's data as JSON, as the client does, and answers with that same data
/// on the next frame, through App.OnServerAnswer, as a server reply would arrive. The object makes
/// itself on first use and survives level loads.
/// </summary>
public class ServerHandler : MonoBehaviour
{
	public static readonly List<Award> Awards = new List<Award>();

	private static ServerHandler instance;

	public static ServerHandler Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("ServerHandler");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<ServerHandler>();
			}
			return instance;
		}
	}

	/// <summary>For tests only: the server holds this award for the player.</summary>
	public static void QueueAward(Award award)
	{
		Awards.Add(award);
	}

	public void RequestDataFlush()
	{
		string sent = Json.Serialize(App.Player.Encode());
		Debug.Log("ServerHandler: data flush sent " + sent);
		StartCoroutine(Answer(sent));
	}

	/// <summary>The award is no longer held; the answer is a data flush.</summary>
	public void CashOutAward(string id)
	{
		Awards.RemoveAll(award => award.id == id);
		RequestDataFlush();
	}

	private IEnumerator Answer(string sent)
	{
		yield return null;
		App.OnServerAnswer(Json.Deserialize(sent) as IDictionary);
	}
}
