using UnityEngine;

/// <summary>
/// A machine's own sounds, set on its LevelDefinition; a clip left empty keeps the game's default.
/// </summary>
public class MachineSoundSet : MonoBehaviour
{
	public AudioClip spinButtonSound;
	public AudioClip[] spinningSounds = new AudioClip[0];
	public AudioClip wildSoundOverride;
	public AudioClip betLockedWarm;
	public AudioClip betLockedFire;
	public AudioClip betUnlocked;
	public AudioClip backgroundMusic;
	public AudioClip freeSpinsMusic;
}
