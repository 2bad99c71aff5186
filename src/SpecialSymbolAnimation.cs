/*
 * Drives the overlay effects shown on a reel symbol: text, text glow, shadow and symbol glow
 * sprites, plus a text animation. It listens for the attached ReelSymbol's change event and picks
 * sprites named after the new symbol ("<name>-text", "<name>-text-glow", "<name>-symbol-glow").
 * Only the sprites the atlas holds are shown, the glows are tinted from per-symbol colors, and the
 * animation replays when the reels are stopped. Jackpot symbols switch to a separate atlas and
 * move the text forward in depth, and colors start from the Inspector defaults but can be replaced
 * by the current level's colors.
 */
using System;
using UnityEngine;

public class SpecialSymbolAnimation : MonoBehaviour {

		[Serializable]
		public class SpecialSymbolColors
		{
			public Color jpGlowColor = new Color(.8f, .8f, .5f);
			public Color boGlowColor = new Color(1f, 0.1f, 0.1f);
			public Color scGlowColor = new Color(1f, .8f, .5f);
			public Color wiGlowColor = new Color(1f, .7f, .5f);
		}

		public ReelSymbol reelSymbol;
		
		//animation
		public UISprite symbolSprite; // the most background one
		public UISprite symbolSpriteGlow; // the background glow for a symbol
		public Transform textRoot; // the root of the below sprites/animations
		public UISprite textSprite; 
		public UISprite textGlowSprite;
		public UISprite textShadowSprite;
		public CenterOnChildSpritePadding centerOnChildSpritePadding;
		private TweenColor textGlowSpriteTweener;
		private TweenColor symbolGlowTweener;
		public Animation textAnimation;
		public SpecialSymbolColors defaultColors;
		public UIAtlas jackpotSpecialSymbolAtlas;
		private UIAtlas originalAtlas;
		private float textRootOriginalZ;

		//symbol
		private string symbolName = "bo";


		#region Initialization
		void Awake() {
			// When special symbol effects are off in the reels configuration, the whole object is
			// deactivated and the setup below is skipped. Without a ReelsManager the setup still
			// runs.
			if(MonoSingleton<ReelsManager>.Instance && ! MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.useSpecialSymbolFX) {
				enabled = false;
				NGUITools.SetActive (gameObject, false);
				return;
			}

			if (reelSymbol)
				EventExtension.AddEventListener(this, "OnSymbolChanged", reelSymbol, new Action<IEventObject>(OnSymbolChanged), 1);

			// GetOrAddComponent makes sure both glow sprites have a TweenColor for SetColors to
			// restart.
			textGlowSpriteTweener = textGlowSprite.transform.GetOrAddComponent<TweenColor>();
			symbolGlowTweener = symbolSpriteGlow.transform.GetOrAddComponent<TweenColor>();
			// The atlas and depth recorded here are what ToggleJackpotAtlas returns to for
			// non-jackpot symbols.
			originalAtlas = symbolSprite.atlas;
			textRootOriginalZ = textRoot.localPosition.z;
		}
	
		void Start() {
			if( ! MonoSingleton<ReelsManager>.Instance) return;

			// The scale is multiplied rather than assigned, so the prefab's own scale is kept and
			// scaled by the configured symbol scale.
			transform.localScale = transform.localScale * MonoSingleton<ReelsManager>.Instance.reelDisplayConfig.symbolScale;
			SetupCustomMachineColors(false);
			SetColors();
		}

		public void SetupCustomMachineColors(bool applyNow) {
			// The level is asked for each color by its short key, with the current color as the
			// fallback when it defines none.
			defaultColors.boGlowColor = LevelManager.CurrentLevel.GetSpecialSymbolColor("bo", defaultColors.boGlowColor);
			defaultColors.wiGlowColor = LevelManager.CurrentLevel.GetSpecialSymbolColor("wi", defaultColors.wiGlowColor);
			defaultColors.scGlowColor = LevelManager.CurrentLevel.GetSpecialSymbolColor("sc", defaultColors.scGlowColor);
			defaultColors.jpGlowColor = LevelManager.CurrentLevel.GetSpecialSymbolColor("jp", defaultColors.jpGlowColor);

			if(applyNow) {
				SetColors();
			}
		}

		void OnDestroy() {
			if (reelSymbol && reelSymbol.gameObject)
				EventExtension.RemoveEventListener(this, "OnSymbolChanged", reelSymbol, new Action<Com.EpixCode.Util.Events.EpixEvents.EventObject>(OnSymbolChanged));
		}
		#endregion

		#region Control
		private void OnSymbolChanged(IEventObject aEvent) {
			symbolName = reelSymbol.sprite.spriteName;
			// Runs before the sprite lookups below, so "jp" sprites are searched in the jackpot
			// atlas.
			ToggleJackpotAtlas(symbolName == "jp");
			// Line symbols show no overlay at all.
			if(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.IsLineSymbol(symbolName)) {
				SetEffectActive(false);
			}
			else {

				bool showSymbolEffects = true;

				//For thunder buffalo and expanding wilds
				if( MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.type == SlotMachine.MachineType.ThunderBuffalo
				 	&& MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.IsWild(symbolName) ) {

					// On ThunderBuffalo machines, wild symbols show their text effects only during
					// free spins.
					showSymbolEffects = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.spinType == SlotMachine.SpinType.FREESPIN;

				}

				SetEffectActive( showSymbolEffects, true );
				// Each piece is shown only if the current text atlas has the matching sprite; the
				// shadow reuses the text glow sprite.
				bool hasSpriteText = (textSprite.atlas.GetSprite(symbolName+"-text") != null);
				bool hasSpriteGlow = (textSprite.atlas.GetSprite(symbolName+"-text-glow") != null);
				bool hasSymbolGlow = (textSprite.atlas.GetSprite(symbolName+"-symbol-glow") != null);
				NGUITools.SetActive(textSprite.gameObject, hasSpriteText);
				NGUITools.SetActive(textGlowSprite.gameObject, hasSpriteGlow);
				NGUITools.SetActive(textShadowSprite.gameObject, hasSpriteGlow);
				NGUITools.SetActive(symbolSpriteGlow.gameObject, hasSymbolGlow);
				// This overrides the earlier SetEffectActive call, so the symbol sprite and its
				// glow stay hidden when no symbol glow sprite exists.
				NGUITools.SetActive(symbolSprite.gameObject, hasSymbolGlow);
				
				// With no matching sprite at all, the sprite names, colors and animation are left
				// unchanged.
				if(!hasSpriteText && !hasSpriteGlow && !hasSymbolGlow) {
					return;
				}

				if (showSymbolEffects) {
					textSprite.spriteName = symbolName+"-text";
					textSprite.MakePixelPerfect();
					textGlowSprite.spriteName = symbolName+"-text-glow";
					textGlowSprite.MakePixelPerfect();
					textShadowSprite.spriteName = symbolName+"-text-glow";
					textShadowSprite.MakePixelPerfect();
				}

				symbolSprite.spriteName = symbolName;
				symbolSprite.MakePixelPerfect();
				symbolSpriteGlow.spriteName = symbolName+"-symbol-glow";
				symbolSpriteGlow.MakePixelPerfect();
				SetColors();
				centerOnChildSpritePadding.Reposition();

				// The text animation restarts only when no reel is spinning, so symbols passing by
				// during a spin do not play it.
				bool isReelsSpinning = MonoSingleton<ReelsManager>.Instance.ReelsSpinning > 0;

				if(showSymbolEffects && !isReelsSpinning) {
					textAnimation.Rewind();
					textAnimation.Play();
				}
			}
		}

		void ToggleJackpotAtlas(bool state) {
			textSprite.atlas = state ? jackpotSpecialSymbolAtlas : originalAtlas;
			textGlowSprite.atlas = state ? jackpotSpecialSymbolAtlas : originalAtlas;
			symbolSpriteGlow.atlas = state ? jackpotSpecialSymbolAtlas : originalAtlas;

			// Jackpot symbols move the text root 200 units toward negative z from its recorded
			// depth: a recorded z of 0 becomes -200. Any other symbol returns it to 0.
			textRoot.localPosition = new Vector3(	textRoot.localPosition.x,
													textRoot.localPosition.y,
													state ? textRootOriginalZ + -200f : textRootOriginalZ);
		}

		void SetColors() {
			Color newTextGlowColor = GetSymbolColor(symbolName);
			// The text glow tween restarts from the symbol's color; the symbol glow tween restarts
			// with its existing colors.
			textGlowSpriteTweener.Reset();
			textGlowSpriteTweener.@from = newTextGlowColor;
			textGlowSpriteTweener.Play(true);

			symbolGlowTweener.Reset();
			symbolGlowTweener.Play(true);
		}
		
		void SetEffectActive(bool state) {
			NGUITools.SetActive(textRoot.gameObject, state);
			NGUITools.SetActive(symbolSprite.gameObject, state);
			NGUITools.SetActive(symbolSpriteGlow.gameObject, state);
		}

		void SetEffectActive(bool textState, bool spriteGlowState) {
			// Lets the text and the symbol sprites be switched separately, unlike the one-flag
			// overload used for line symbols.
			NGUITools.SetActive(textRoot.gameObject, textState);
			NGUITools.SetActive(symbolSprite.gameObject, spriteGlowState);
			NGUITools.SetActive(symbolSpriteGlow.gameObject, spriteGlowState);
		}
		#endregion

		public Color GetSymbolColor(string symbolName) {
			Color color = new Color();
			// Special and free spin symbols share the "bo" color, and any symbol not listed gets
			// white.
			if (symbolName == SlotMachine.SYMBOL_JACKPOT) {
				color = defaultColors.jpGlowColor;
			}
			else if (symbolName == SlotMachine.SYMBOL_SPECIAL || symbolName == SlotMachine.SYMBOL_FREESPIN) {
				color = defaultColors.boGlowColor;
			}
			else if (symbolName == SlotMachine.SYMBOL_WILD) {
				color = defaultColors.wiGlowColor;
			}
			else if (symbolName == SlotMachine.SYMBOL_SCATTER) {
				color = defaultColors.scGlowColor;
			}
			else {
				color = Color.white;
			}
			return color;
		}
}
