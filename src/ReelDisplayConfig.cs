using UnityEngine;

/// <summary>
/// How the reels are laid out and drawn: symbol size and spacing, the motion-blur wheel, the stop
/// timings. ReelsManager works on a copy of the one in Resources/game/ReelDisplayConfig.
/// </summary>
public class ReelDisplayConfig : MonoBehaviour
{
	public const string ResourcePath = "game/ReelDisplayConfig";

	[Header("Symbols")]
	[Tooltip("The size in pixels the symbols are laid out for")]
	public int baseSymbolResolution = 256;
	public float symbolScale = 1f;
	public float symbolSpacing = 256f;
	public float symbolAspectRatio = 1f;
	public float gridColumnWidth = 256f;
	public bool useSpecialSymbolFX = true;
	[Tooltip("(Optional) A tile drawn behind each symbol")]
	public GameObject backgroundTilePrefab;

	[Header("Motion blur")]
	public bool useMotionBlur = true;
	public int motionBlurSymbolsCount = 12;
	public float motionBlurRadius = 384f;
	public float motionBlurScale = 1f;
	public float motionBlurMaxWidth = 256f;
	public float motionBlurStretch = 1.5f;

	[Header("Stopping")]
	[Tooltip("Delay per reel when the player stops the spin")]
	public float stopDelay = 0.1f;
	public float spinLongerTime = 2f;

	public static ReelDisplayConfig GetReelDisplayConfig()
	{
		return Resources.Load(ResourcePath, typeof(ReelDisplayConfig)) as ReelDisplayConfig;
	}
}
