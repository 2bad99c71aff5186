/*
 * Drives the expanding-wild effect on each reel. Start collects one grow-effect component per reel
 * from the reel FX set and lines each one up with its reel's x position. After that, callers pick
 * a reel and row to expand, stop the FX on one reel or on all of them, and turn off energy
 * backgrounds. Every method works on the array that Start fills, so they depend on Start having
 * run first.
 */
using UnityEngine;

public class ExpandingWildHandler : MonoBehaviour
{
	private FullSymbolGrowEffect[] growEffect;
	
	private void Start()
	{
		SetupReelFX();
		PrepEffects();
	}
	
	public void ExpandSymbol(int reel, int pos)
	{
		// The row goes onto that reel's effect before the FX is played; reel indexes growEffect,
		// so it must be below the machine's reel count.
		growEffect[reel].desiredIndex = pos;
		ReelsManager.Instance.reelFX.Play<ReelFX.ReelFXTypeExpandingSymbol>(reel);
		SlotsSounds.Instance.PlaySound(SlotsSounds.Instance.reels.expandingWild, "UI");
	}
	
	public void Hide(int reel)
	{
		ReelsManager.Instance.reelFX.Stop<ReelFX.ReelFXTypeExpandingSymbol>(reel);
	}
	
	public void HideAll()
	{
		for (int i = 0; i < growEffect.Length; i++)
		{
			ReelsManager.Instance.reelFX.Stop<ReelFX.ReelFXTypeExpandingSymbol>(i);
		}
	}
	
	public void HideEnergyBG(int reel)
	{
		growEffect[reel].SetActiveEnergyBG(false);
	}
	
	public void HideAllEnergyBG()
	{
		for (int i = 0; i < growEffect.Length; i++)
		{
			growEffect[i].SetActiveEnergyBG(false);
		}
	}
	
	private void SetupReelFX()
	{
		growEffect = new FullSymbolGrowEffect[SlotsEngine.Instance.machine.numberOfReels];
		
		for (int i = 0; i < growEffect.Length; i++)
		{
			ReelFX.ReelFXTypeExpandingSymbol reelFXExpanding = ReelsManager.Instance.reelFX.GetReelFX<ReelFX.ReelFXTypeExpandingSymbol>(i);
			if (reelFXExpanding)
			{
				growEffect[i] = reelFXExpanding.fullSymbolGrowEffect;
			}
			else
			{
				Debug.LogError("Unable to get ReelFX ReelFXTypeExpandingSymbol");
			}
		}
	}
	
	private void PrepEffects()
	{
		for (int i = 0; i < growEffect.Length; i++)
		{
			growEffect[i].DetectAvailableSprite();
			
			//initialize position at the X location of each reel at row index 1
			growEffect[i].transform.position = new Vector3(ReelsManager.Instance.GetSymbolPosition(i, 1, 2f).x, growEffect[i].transform.position.y, growEffect[i].transform.position.z);
		}
	}
}
