using System;
using UnityEngine;

/// <summary>
/// A symbol that grows out of one row until it covers its whole reel, with an energy background
/// behind it. ExpandingWildHandler sets the row to grow from (desiredIndex) before the effect plays.
/// </summary>
public class FullSymbolGrowEffect : MonoBehaviour
{
	public UISprite symbolSprite;
	public GameObject energyBG;
	public float growTime = 1f;

	[NonSerialized]
	public int desiredIndex;

	private bool spriteAvailable;
	private Vector3 fullScale = Vector3.zero;

	/// <summary>
	/// Checks whether the atlas holds the full-reel sprite; without it only the energy background shows.
	/// </summary>
	public void DetectAvailableSprite()
	{
		spriteAvailable = symbolSprite.atlas != null && symbolSprite.atlas.GetSprite(symbolSprite.spriteName) != null;
	}

	/// <summary>
	/// Starts on the row desiredIndex of the reel and moves to the reel's centre while it grows to
	/// the reel's height.
	/// </summary>
	public void Grow(int reel)
	{
		ReelsManager reelsManager = MonoSingleton<ReelsManager>.Instance;
		int rows = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfRows;

		NGUITools.SetActive(symbolSprite.gameObject, spriteAvailable);
		SetActiveEnergyBG(true);

		Vector3 start = reelsManager.GetSymbolPosition(reel, desiredIndex, 0);
		Vector3 centre = reelsManager.GetReelAnchorPoint(reel, UIAnchor.Side.Center);
		transform.position = new Vector3(transform.position.x, start.y, transform.position.z);
		Vector3 target = transform.parent.InverseTransformPoint(new Vector3(transform.position.x, centre.y, transform.position.z));

		Go.killAllTweensWithTarget(transform);
		Go.to(transform, growTime, new GoTweenConfig().localPosition(target, false).setEaseType(GoEaseType.QuadOut));

		if (fullScale == Vector3.zero)
		{
			fullScale = symbolSprite.transform.localScale;
		}
		TweenScale tween = TweenScale.Begin(symbolSprite.gameObject, growTime, fullScale);
		tween.from = new Vector3(fullScale.x, fullScale.y / rows, fullScale.z);
	}

	public void SetActiveEnergyBG(bool state)
	{
		NGUITools.SetActive(energyBG, state);
	}
}
