using UnityEngine;

/// <summary>
/// Flies an experience symbol from its place on the reels to the experience bar.
/// </summary>
public class FlyingExpSymbolHandler : MonoSingleton<FlyingExpSymbolHandler>
{
	public GameObject flyingExpPrefab;
	public float flyTime = 0.8f;

	public void CreateFlyingEffect(int reel, int row, Transform target)
	{
		ReelsManager reelsManager = MonoSingleton<ReelsManager>.Instance;
		GameObject flyer = NGUITools.AddChild(reelsManager.highlightersPanel.gameObject, flyingExpPrefab);
		flyer.transform.position = reelsManager.GetSymbolPosition(reel, row, 0);
		Vector3 destination = flyer.transform.parent.InverseTransformPoint(target.position);
		Go.to(flyer.transform, flyTime, new GoTweenConfig()
			.localPosition(destination, false)
			.setEaseType(GoEaseType.QuadOut)
			.onComplete(arrived => NGUITools.Destroy(flyer)));
	}
}
