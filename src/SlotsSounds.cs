/*
 * Holds the game's sound clips in serializable groups edited in the Inspector and plays them
 * through the static SoundManager. Awake creates the SoundManager from its prefab. Start records
 * the default clips of the swappable slots, keeps the object across scene loads and, in the game
 * scene, applies the current level's sound set. Each later scene load either applies that level's
 * overrides or restores the recorded defaults, then stops sound effects. Reel stop sounds play in
 * sequences that ResetSoundSequences rewinds, and sound on/off presses are passed on to a
 * SoundStateManager.
 */
using UnityEngine;
using System;
using Com.EpixCode.Util.Events;

public class SlotsSounds : MonoSingletonInstantiateFromResources<SlotsSounds> {
	[TooltipAttribute("Debug sound events and sounds not found")]
	public bool debug = false;
	
	[Serializable] public class SoundEffectsRewards {
		public AudioClip getCoupon;
		public AudioClip getKey;
		public AudioClip getStar;
		public AudioClip getWild;
		/// <summary>
		/// Copy of getWild taken by InitOriginalSounds, so ResetMachineSpecificSounds can undo a
		/// level's wild sound override; NonSerialized keeps it out of the Inspector.
		/// </summary>
		[NonSerialized]	public AudioClip getWildOriginal;
		public AudioClip freeSpinsStartSound;
		public AudioClip stairwayStartSound;
		public AudioClip levelUp;
		public AudioClip levelUpVIP;
		public AudioClip powerupChargeSpin;
		public AudioClip powerupChargeEarned;
		public AudioClip multiplierChange;
	}
	public SoundEffectsRewards rewards;
	
	[Serializable] public class SoundEffectsWins {
		public AudioClip[] tinyWinSound;
		public AudioClip[] smallWinSound;
		public AudioClip[] midWinSound;
		public AudioClip[] bigWinSound;
		public AudioClip bigWinCountUp;
		public AudioClip doubleUpWinSound;
	}
	public SoundEffectsWins wins;
	
	[Serializable] public class SoundEffectsReels {
		public SoundSequence stop;
		public SoundSequence scatterStop;
		public SoundSequence stairwayStop;
		public SoundSequence tumbleStop;
		public AudioClip stackStreak;
		public AudioClip expandingWild;
		public AudioClip powerSpinBackgroundLoop;
		public AudioClip spinLongerAnticipation;
		public AudioClip spinLongerAnticipationLoop;
		/// <summary>
		/// AudioSource returned by the looping play call, kept so the loop can be checked and
		/// stopped later.
		/// </summary>
		private AudioSource spinLongerLoop;

		public void PlaySpinLongerLoop() {
			if (spinLongerAnticipationLoop) {
				// Starts the loop when none has been started or the last one has stopped. While
				// the loop is still playing, a repeated call plays the one-shot anticipation clip
				// instead, if one is set.
				if (spinLongerLoop == null || !spinLongerLoop.isPlaying) {
					spinLongerLoop = SoundManager.PlaySFX(spinLongerAnticipationLoop, true);
				}
				else if (spinLongerAnticipation) {
					SoundManager.PlaySFX(spinLongerAnticipation);
				}
			}
		}

		public void StopSpinLongerLoop() {
			// Stops the stored loop source, then plays the one-shot anticipation clip.
			if (spinLongerLoop != null) {
				SoundManager.StopSFXObject(spinLongerLoop);
				SoundManager.PlaySFX(spinLongerAnticipation);
			}
		}
	}
	public SoundEffectsReels reels;
	
	public SoundManager soundManagerPrefab;
	
	[Serializable] public class SoundEffectsUIControls {
		public AudioClip autoSpinStart;
		public AudioClip autoSpinStop;
		public AudioClip betRaised;
		public AudioClip betLowered;
		public AudioClip betLockedWarm;
		[NonSerialized] public AudioClip betLockedWarmOriginal;
		public AudioClip betLockedFire;
		[NonSerialized] public AudioClip betLockedFireOriginal;
		public AudioClip betUnlocked;
		[NonSerialized] public AudioClip betUnlockedOriginal;
	}
	public SoundEffectsUIControls controls;
	
	[Serializable] public class SoundEffectsUIGeneral {
		public AudioClip popupOpen;
		public AudioClip popupClose;
		public AudioClip buttonClick;
		public AudioClip buttonBackClick;
	}
	public SoundEffectsUIGeneral general;
	
	[Serializable] public class Music {
		public SoundMusic[] tracks;
		
		public void Stop() {
			SoundManager.StopMusic();
		}
		/// <summary>
		/// Returns true if music track is found
		/// </summary>
		public bool PlayByName(string name) {
			bool found = false;
			// Names compare case-insensitively through ToLower, so "Main" matches "main". The
			// first match plays and ends the search.
			foreach (SoundMusic music in tracks) {
				if (music.name.ToLower() == name.ToLower()) {
					Debug.LogError(music.name.ToLower() + " vs " + name.ToLower());
					found = true;
					music.Play();
					break;
				}
			}
			// A missing track is logged only when the singleton's debug flag is on, and the caller
			// gets false.
			if (!found) { 
				if (MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.debug) {
					Debug.LogError("SlotsSounds: Did not find music track '" + name + "'");
				}
				return false;
			}
			return true;
		}
	}
	public Music music;
	
	[Serializable] public class SoundSequence {
		public AudioClip[] sounds;
		public bool random;
		/// <summary>
		/// Position of the last played clip. Reset sets it to -1, so the next sequential play uses
		/// index 0.
		/// </summary>
		private int currentIndex;
		public void PlayNext(string cappedID="UI", int reelNumber = -1) {
			if (sounds.Length > 0) {
				if (random) {
					// Random mode picks any index; Range with integers excludes the upper bound,
					// so the pick stays inside the array.
					currentIndex = UnityEngine.Random.Range(0, sounds.Length);
				} else {
					// Sequential mode steps forward and then holds on the last clip: with three
					// clips after Reset, plays go 0, 1, 2, 2, 2.
					currentIndex = Mathf.Min(currentIndex + 1, sounds.Length - 1);
				}
				float pan = reelNumber > -1 ? 
						GetStereoPanFromReelNumber(reelNumber) : 0f;
				// Playback is capped under cappedID, with both limits passed as Single.MaxValue.
				SoundManager.PlayCappedSFX(sounds[currentIndex], cappedID, Single.MaxValue, Single.MaxValue, new Vector3());
			}
		}
		public void Reset() {
			currentIndex = -1;
		}

		private float GetStereoPanFromReelNumber(int reelNumber) {
			int maxReel = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.numberOfReels - 1;
			// Maps reels linearly onto -1..1 and clamps anything past the last reel: with five
			// reels maxReel is 4, so reel 0 gives -1, reel 2 gives 0 and reel 4 gives 1.
			float pan = (float)Mathf.Min(reelNumber, maxReel) / (float)maxReel * 2f - 1f;
			return pan;
		}
	}
	
	[Serializable] public class SoundMusic {
		public string name;
		public AudioClip music;
		public float volume = 1.0f;
		public void Play() {
			if (MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.debug) {
				Debug.Log("playing " + music.name);
			}
			// The track's own volume is set on SoundManager before the clip starts looping.
			SoundManager.SetVolume(volume);
			SoundManager.Play(music, true);
		}
	}
	
	#region INITIALIZATION
	// Called when levels are loaded
	void OnLevelWasLoaded() {
		// Do level specific cleanup when the levels are loaded
		if (Game.currentScene == Game.GameScenes.game) {
			// In the game scene the current level's sound set replaces the default clips.
			LoadMachineSpecificSounds();
		}
		else {
			// Any other scene restores the defaults recorded in InitOriginalSounds.
			ResetMachineSpecificSounds();
		}
		// Effects still playing from the previous scene are stopped after the swap.
		SoundManager.StopSFX();
	}
	
	void Awake() {
		// Instantiate SoundManager, destroyed at Game start up
		if (soundManagerPrefab) {
			// SoundManager is created from the prefab here; a failed instantiation is only logged.
			SoundManager insSoundManager = Instantiate(soundManagerPrefab) as SoundManager;
			if (!insSoundManager) {
				Debug.LogError("Counld not instantiate sound manager");
			}
		}
		else {
			Debug.LogError("soundManagerPrefab not set in SlotSounds");
		}
	}
	
	void Start() {
		// Must run before LoadMachineSpecificSounds below. Otherwise the recorded defaults would
		// already be the level's overrides, and ResetMachineSpecificSounds could not bring the
		// defaults back.
		InitOriginalSounds();
		// Keep these objects around between scene loads 
		// 	don't want to keep re-creating the object or deleteing the SoundManager
		DontDestroyOnLoad(this.gameObject);

		// for editor testing this make sure its playing right for our scene
		if (Game.currentScene == Game.GameScenes.game) {
			LoadMachineSpecificSounds();
		}
	}
	#endregion

	#region SWAPPING
	void InitOriginalSounds() {
		rewards.getWildOriginal = rewards.getWild;
		controls.betLockedWarmOriginal = controls.betLockedWarm;
		controls.betLockedFireOriginal = controls.betLockedFire;
		controls.betUnlockedOriginal = controls.betUnlocked;
	}

	void ResetMachineSpecificSounds() {
		rewards.getWild = rewards.getWildOriginal;
		controls.betLockedWarm = controls.betLockedWarmOriginal;
		controls.betLockedFire = controls.betLockedFireOriginal;
		controls.betUnlocked = controls.betUnlockedOriginal;
	}

	void LoadMachineSpecificSounds() {
		// A level without a sound set leaves every clip as it is. Unity's object test treats an
		// unassigned or destroyed asset as false.
		if(! LevelManager.CurrentLevel.soundSet) return;
		
		// Each override replaces its clip only when the level supplies one; a missing override
		// keeps the current clip.
		if(LevelManager.CurrentLevel.soundSet.wildSoundOverride) {
			rewards.getWild = LevelManager.CurrentLevel.soundSet.wildSoundOverride;
		}
		
		if(LevelManager.CurrentLevel.soundSet.betLockedWarm) {
			controls.betLockedWarm = LevelManager.CurrentLevel.soundSet.betLockedWarm;
		}
		
		if(LevelManager.CurrentLevel.soundSet.betLockedFire) {
			controls.betLockedFire = LevelManager.CurrentLevel.soundSet.betLockedFire;
		}
		
		if(LevelManager.CurrentLevel.soundSet.betUnlocked) {
			controls.betUnlocked = LevelManager.CurrentLevel.soundSet.betUnlocked;
		}
		
		if(LevelManager.CurrentLevel.soundSet.backgroundMusic) {
			// Background music is handed to SoundManager as a connection named after the level,
			// holding the level's single music clip.
			var connection = new SoundConnection(
				LevelManager.CurrentLevel.levelName, 
				new AudioClip[]{ 
					LevelManager.CurrentLevel.soundSet.backgroundMusic } );
			SoundManager.ReplaceSoundConnection(connection);
		}
	}
	#endregion
	
	public void PlaySound(AudioClip audioClip, string cappedID="UI") {
		SoundManager.PlayCappedSFX(audioClip, cappedID, Single.MaxValue, Single.MaxValue, new Vector3());
		if (debug) {
			Debug.Log("PlaySound " + audioClip);
		}
	}
	
	public void PlaySound(AudioClip[] audioClip, string cappedID="UI") {
		// Plays one clip chosen at random from the array. The array must not be empty, because
		// Range(0, 0) returns index 0.
		SoundManager.PlayCappedSFX(audioClip[UnityEngine.Random.Range(0,audioClip.Length)], cappedID, Single.MaxValue, Single.MaxValue, new Vector3());
		if (debug) {
			Debug.Log("PlaySound " + audioClip);
		}
	}
	
	public void ResetSoundSequences() {
		// Rewinds the stop, stairway-stop and scatter-stop sequences so their next sequential
		// plays start from the first clip.
		reels.stop.Reset();
		reels.stairwayStop.Reset();
		reels.scatterStop.Reset();
	}

	public void OnSoundOnOffPressed(bool isChecked){
		// The toggle goes through the SoundStateManager found in the scene; with none present, the
		// press does nothing.
		SoundStateManager ssManager = FindObjectOfType(typeof(SoundStateManager)) as SoundStateManager;
		if(ssManager != null){
			ssManager.OnSoundOnOffPressed(isChecked);
		}
	}
}
