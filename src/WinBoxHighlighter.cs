using System.Collections;
using UnityEngine;

/// <summary>
/// The highlight over one reel position: a frame in the win colour, the symbol drawn again on top
/// of the reels, a lock marker for symbols held over the next spin, and a lightning flash.
/// </summary>
public class WinBoxHighlighter : MonoBehaviour
{
	public UISprite box;
	public UISprite topSprite;
	public GameObject lockedMarker;
	public GameObject lightning;
	public ParticleSystem hitEffect;
	public float flashTime = 0.5f;

	private bool topAlwaysActive;
	private bool locked;

	public bool IsLocked
	{
		get { return locked; }
	}

	/// <summary>
	/// Shows the frame after the delay. With flashCount at zero or more it goes again after that
	/// many flashes; at -1 it stays until hidden.
	/// </summary>
	public void Show(float delay, Color color, bool showTopSymbol, int flashCount, bool playEffect)
	{
		StopAllCoroutines();
		StartCoroutine(ShowAfter(delay, color, showTopSymbol, flashCount, playEffect));
	}

	IEnumerator ShowAfter(float delay, Color color, bool showTopSymbol, int flashCount, bool playEffect)
	{
		if (delay > 0)
		{
			yield return new WaitForSeconds(delay);
		}
		box.color = color;
		NGUITools.SetActive(box.gameObject, true);
		NGUITools.SetActive(topSprite.gameObject, showTopSymbol || topAlwaysActive || locked);
		if (playEffect && hitEffect)
		{
			hitEffect.Play();
		}
		if (flashCount >= 0)
		{
			yield return new WaitForSeconds(flashCount * flashTime);
			HideBox();
		}
	}

	/// <summary>
	/// Hides the frame; the top symbol stays while it is locked or kept always active.
	/// </summary>
	public void HideBox()
	{
		StopAllCoroutines();
		NGUITools.SetActive(box.gameObject, false);
		NGUITools.SetActive(topSprite.gameObject, topAlwaysActive || locked);
		NGUITools.SetActive(lightning, false);
	}

	/// <summary>
	/// Hides everything, the lock and the always-active top symbol included.
	/// </summary>
	public void Clear()
	{
		topAlwaysActive = false;
		Lock(false, false, true);
		HideBox();
	}

	public void SwapTopSprite(string symbol)
	{
		topSprite.spriteName = symbol;
	}

	public void SetTopSymbolAlwaysActive(bool state)
	{
		topAlwaysActive = state;
		NGUITools.SetActive(topSprite.gameObject, state || locked || box.gameObject.activeSelf);
	}

	/// <summary>
	/// Marks the symbol as held for the next spin (or frees it); showTopSymbol keeps it drawn
	/// above the reels, and the hit effect plays unless skipped.
	/// </summary>
	public void Lock(bool state, bool showTopSymbol, bool skipEffect)
	{
		locked = state;
		NGUITools.SetActive(lockedMarker, state);
		NGUITools.SetActive(topSprite.gameObject, (state && showTopSymbol) || topAlwaysActive || box.gameObject.activeSelf);
		if (state && !skipEffect && hitEffect)
		{
			hitEffect.Play();
		}
	}

	public void ShowLightning()
	{
		NGUITools.SetActive(lightning, true);
	}

	/// <summary>
	/// Starts the hit effect again, so shown boxes play in step.
	/// </summary>
	public void RestartEffect()
	{
		if (hitEffect && box.gameObject.activeSelf)
		{
			hitEffect.Stop();
			hitEffect.Play();
		}
	}
}
