/*
 * Holds inspector references for the status bar's labels, tween, multiplier objects,
 * locked-symbols indicator and coin destination, with no logic of its own.
 */
using UnityEngine;

public class FreeSpinStatusBar : MonoBehaviour
{
	public UILabel spinsRemainingLabel;
	public CountUpLabel spinsTotalWonLabel;
	
	public TweenPosition spinHUDTween;

	public GameObject freeSpin2XLabel;
	public GameObject freeSpin3XLabel;
	
	public UILabel oddsLabel;

	public FreeSpinLockedSymbolsIndicator freeSpinLockedSymbols;
	
	public GameObject freeSpinCoinDestination;
}
