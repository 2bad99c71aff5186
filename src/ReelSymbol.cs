using System.Collections;
using UnityEngine;

/// <summary>
/// One symbol on a reel strip. Its sprite's name is the machine's symbol id; every change of symbol
/// is dispatched as "OnSymbolChanged" to the effects that listen to it (SpecialSymbolAnimation,
/// SpecialSymbolParticleColor). The strip gives it its rest position; tumbling machines drop it in
/// from above or let it fall away below.
/// </summary>
public class ReelSymbol : MonoBehaviour
{
	public UISprite sprite;
	[Tooltip("The tappable area over the symbol, used when a symbol turns into a button")]
	public UISprite hitboxSprite;

	public int blinkCount = 3;
	public float blinkInterval = 0.2f;

	private Vector3 restPosition = Vector3.zero;

	/// <summary>
	/// Height of one symbol slot, as the reels lay them out.
	/// </summary>
	private float SymbolSpacingY
	{
		get
		{
			ReelDisplayConfig config = MonoSingleton<ReelsManager>.Instance.reelDisplayConfig;
			return config.symbolSpacing * config.symbolAspectRatio;
		}
	}

	public void SetSymbol(string symbolName)
	{
		sprite.spriteName = symbolName;
		this.DispatchEvent("OnSymbolChanged");
	}

	public void SetRestPosition(Vector3 position)
	{
		restPosition = position;
		transform.localPosition = position;
	}

	/// <summary>
	/// Stops any drop and puts the symbol back in its slot.
	/// </summary>
	public void ResetPosition()
	{
		Go.killAllTweensWithTarget(transform);
		transform.localPosition = restPosition;
	}

	/// <summary>
	/// Starts the symbol rows slots above its own and drops it into place after the delay.
	/// </summary>
	public void FallFrom(int rows, float delay)
	{
		Go.killAllTweensWithTarget(transform);
		transform.localPosition = restPosition + new Vector3(0, rows * SymbolSpacingY, 0);
		Go.to(transform, MonoSingleton<ReelsManager>.Instance.AnimConfig.tumbleInTime, new GoTweenConfig()
			.localPosition(restPosition, false)
			.setEaseType(GoEaseType.QuadOut)
			.setDelay(delay));
	}

	/// <summary>
	/// After the delay the symbol falls below the reel, one slot further than the reel is tall.
	/// </summary>
	public void FallAway(float delay)
	{
		Go.killAllTweensWithTarget(transform);
		int rows = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfRows + 1;
		Go.to(transform, MonoSingleton<ReelsManager>.Instance.AnimConfig.tumbleInTime, new GoTweenConfig()
			.localPosition(restPosition - new Vector3(0, rows * SymbolSpacingY, 0), false)
			.setEaseType(GoEaseType.Linear)
			.setDelay(delay));
	}

	public void BlinkSymbol()
	{
		StopAllCoroutines();
		StartCoroutine(Blink());
	}

	IEnumerator Blink()
	{
		for (int i = 0; i < blinkCount; i++)
		{
			sprite.alpha = 0.3f;
			yield return new WaitForSeconds(blinkInterval);
			sprite.alpha = 1f;
			yield return new WaitForSeconds(blinkInterval);
		}
	}

	public void StopBlinkingSymbols()
	{
		StopAllCoroutines();
		sprite.alpha = 1f;
	}

	public void activateHitbox(bool state)
	{
		NGUITools.SetActive(hitboxSprite.gameObject, state);
	}

	/// <summary>
	/// A click on the hitbox sends functionName to target.
	/// </summary>
	public void setupHitBoxButtonMessage(GameObject target, string functionName)
	{
		UIButtonMessage buttonMessage = hitboxSprite.transform.GetOrAddComponent<UIButtonMessage>();
		buttonMessage.target = target;
		buttonMessage.functionName = functionName;
		buttonMessage.trigger = UIButtonMessage.Trigger.OnClick;
	}
}
