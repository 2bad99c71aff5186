/*
 * Records the alpha of the scrap textures and chest sprites, and restores them each time the
 * object is enabled again. Save also resets and re-enables every UITweener on the panel. Until
 * Save has run once, OnEnable does nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class SaveAlpha : MonoBehaviour {
	public UITexture[] scraps;
	public UISprite[] chests;
	public GameObject panel;
	
	private List<float> savedScrapAlpha;
	private List<float> savedChestAlpha;
	
	void OnEnable() {
		if (savedChestAlpha == null || savedScrapAlpha == null)
			return;

		Debug.Log ("Loaded alphas");
		// The saved lists are indexed by the same positions as the arrays, so the arrays must not
		// grow after Save.
		for(int i = 0; i < scraps.Length; i++) {
			scraps[i].alpha = savedScrapAlpha[i];
		}
		
		for(int i = 0; i < chests.Length; i++) {
			chests[i].alpha = savedChestAlpha[i];
		}
	}
	
	private void Save() {
		savedChestAlpha = new List<float>();
		savedScrapAlpha = new List<float>();

		for(int i = 0; i < scraps.Length; i++) {
			savedScrapAlpha.Add(scraps[i].alpha);
		}
		
		for(int i = 0; i < chests.Length; i++) {
			savedChestAlpha.Add(chests[i].alpha);
		}
		
		UITweener[] tweens = panel.GetComponents<UITweener>();

		if (tweens.Length > 0) {
			for(int i = 0; i < tweens.Length; i++) {
				tweens[i].Reset();
				tweens[i].enabled = true;
			}
		}
	}
	
}
