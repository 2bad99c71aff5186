using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks the win messages of a spin in its grid; messages that have gone are removed when a new
/// one comes.
/// </summary>
[RequireComponent(typeof(UIGrid))]
public class WinMessageStack : MonoBehaviour
{
	public WinMessage winMessagePrefab;

	private List<WinMessage> messages = new List<WinMessage>();

	public void AddWinMessage(string message)
	{
		foreach (WinMessage old in messages.FindAll(m => !m.gameObject.activeSelf))
		{
			messages.Remove(old);
			NGUITools.Destroy(old.gameObject);
		}

		WinMessage winMessage = NGUITools.AddChild(gameObject, winMessagePrefab.gameObject).GetComponent<WinMessage>();
		winMessage.ShowMessage(message);
		messages.Add(winMessage);
		GetComponent<UIGrid>().Reposition();
	}
}
