/*
 * Tints the particle system on a reel symbol whenever that symbol changes, taking the start color
 * from the linked SpecialSymbolAnimation so particles and glows use one color table. Like that
 * class, it disables itself when the reels configuration turns special symbol effects off.
 */
using System;
using UnityEngine;

[RequireComponent (typeof (ParticleSystem))]
public class SpecialSymbolParticleColor : MonoBehaviour
{
	public ReelSymbol reelSymbol;
	private ParticleSystem particles;

	//symbol
	public SpecialSymbolAnimation specialSymbolAnimation;

	#region Initialization
	void Awake()
	{
		// Returning here also skips the subscription, so a disabled instance never reacts to
		// symbol changes.
		if(MonoSingleton<ReelsManager>.Instance && ! MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.useSpecialSymbolFX) {
			enabled = false;
			return;
		}

		if (reelSymbol)
			EventExtension.AddEventListener(this, "OnSymbolChanged", reelSymbol, new Action<IEventObject>(OnSymbolChanged), 1);
		particles = GetComponent<ParticleSystem>();
	}

	void Start()
	{
		if( ! MonoSingleton<ReelsManager>.Instance) return;
		
	}
	
	void OnDestroy()
	{
		if (reelSymbol && reelSymbol.gameObject)
			EventExtension.RemoveEventListener(this, "OnSymbolChanged", reelSymbol, new Action<Com.EpixCode.Util.Events.EpixEvents.EventObject>(OnSymbolChanged));
	}
	#endregion
	
	#region Control
	private void OnSymbolChanged(IEventObject aEvent) {
		string symbolName = reelSymbol.sprite.spriteName;
		Color color = specialSymbolAnimation.GetSymbolColor (symbolName);
		// The new start color applies to particles emitted from now on; particles already alive
		// keep theirs.
		particles.startColor = color;
	}
	#endregion
}
