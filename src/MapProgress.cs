using System.Collections;
using UnityEngine;

/// <summary>
/// One page of the level-up map: MapManager.nodesPerMap level nodes from startLevel on, the place it
/// shows (name and location sprite) and the idol won at its last level.
/// </summary>
public class MapProgress : MonoBehaviour
{
	public string mapName;
	public UISprite locationSprite;
	/// <summary>The node of each level of the page, in order.</summary>
	public Transform[] nodes;
	public string idolSpriteName;
	public string idolName;
	public string idolDetails;
	public float moveTime = 1f;

	[HideInInspector]
	public int startLevel = 1;
	[HideInInspector]
	public int playerLevel = 1;

	private int IdolLevel
	{
		get
		{
			return startLevel + MapManager.nodesPerMap - 1;
		}
	}

	public string getMapName()
	{
		return Localization.Localize(mapName, mapName);
	}

	/// <summary>
	/// Shows whether the page's idol is won and, when the player's level is on this page, puts the
	/// character on its node; with moveChar the character walks there from the node before and the
	/// map manager then shows the claim (DisplayClaimAndLevel).
	/// </summary>
	public void Refresh(bool moveChar, GameObject idolCollectedGroup)
	{
		NGUITools.SetActive(idolCollectedGroup, playerLevel >= IdolLevel);

		int index = playerLevel - startLevel;
		if (index < 0 || index >= nodes.Length)
		{
			return;
		}

		if (moveChar)
		{
			StartCoroutine(MoveCharacter(index));
		}
		else
		{
			MapManager.UpdateCharacterPosition(nodes[index].position);
		}
	}

	public void SetCollectedIdol(UISprite idolSprite, UILabel idolLabel)
	{
		idolSprite.spriteName = idolSpriteName;
		idolLabel.text = Localization.Localize(idolName, idolName);
	}

	public void ShowIdol(GameObject idolGroup, TweenPosition idolTween, UILabel idolDetailsLabel)
	{
		idolDetailsLabel.text = Localization.Localize(idolDetails, idolDetails);
		NGUITools.SetActive(idolGroup, true);
		idolTween.Reset();
		idolTween.Play(true);
	}

	private IEnumerator MoveCharacter(int index)
	{
		Vector3 from = nodes[Mathf.Max(index - 1, 0)].position;
		Vector3 to = nodes[index].position;

		for (float time = 0f; time < moveTime; time += Time.deltaTime)
		{
			MapManager.UpdateCharacterPosition(Vector3.Lerp(from, to, time / moveTime));
			yield return null;
		}
		MapManager.UpdateCharacterPosition(to);

		GetComponentInParent<MapManager>().SendMessage("DisplayClaimAndLevel");
	}
}
