/*
 * Keeps sound on or off across sessions by storing 1 or 0 under the "AudioPlaybackEnabled"
 * PlayerPrefs key and applying that state to the audio listener, SoundManager and NGUI. Start
 * applies the saved state. Later changes arrive either as direct presses or as
 * "OnSoundOnOffToggled" notifications carrying a "state" flag.
 */
using UnityEngine;
using Com.EpixCode.Util.Events;

public class SoundStateManager : MonoBehaviour {

	private static bool soundSettingInitialized = false;
	private static bool _isSoundEnabled;
	
	public static bool isSoundEnabled{ 
		get { 
			// Reads the saved preference through GetSavedSoundState while soundSettingInitialized
			// is false.
			if(!soundSettingInitialized) {
				// Default to true
				_isSoundEnabled = GetSavedSoundState();
			}
			return _isSoundEnabled; 
		} 
	}

	void Awake(){
		NotificationCenter.DefaultCenter.AddObserver(this, "OnSoundOnOffToggled");
	}

	void Start(){
		if(isSoundEnabled) {
			SoundOn();
		}
		else {
			SoundOff();
		}
	}

	private static bool GetSavedSoundState() {
		// Default to true
		bool isSoundOn = true;
		
		// Any stored value other than 0 counts as on.
		if(PlayerPrefs.HasKey("AudioPlaybackEnabled")) {
			int intPref = PlayerPrefs.GetInt("AudioPlaybackEnabled");
			if(intPref == 0) {
				isSoundOn = false;
			}
			else {
				isSoundOn = true;
			}
		}
		else {
			// With no stored value, sound defaults to on in builds, while the editor stores and
			// returns off.
			if(Application.isEditor) {
				// Audio off in editor by default
				PlayerPrefs.SetInt("AudioPlaybackEnabled", 0);
				isSoundOn = false;
			}
		}
		return isSoundOn;
	}

	public void OnSoundOnOffPressed(bool isChecked){
		if(isChecked) {
			SoundOn();
		}
		else {
			SoundOff();
		}
	}

	public void OnSoundOnOffToggled(Notification notification) {
		// The notification's data must hold a bool under "state"; the cast throws otherwise.
		bool isChecked = (bool)notification.data["state"];
		OnSoundOnOffPressed(isChecked);
	}
	
	private void SoundOn() {
		PlayerPrefs.SetInt("AudioPlaybackEnabled", 1);
		AudioListener.volume = 1f;
		SoundManager.SetVolume(1.0f);
		SoundManager.MuteMusic(false);
		SoundManager.UnPause();
		NGUITools.soundVolume = 1;
	}
	
	private void SoundOff() {
		PlayerPrefs.SetInt("AudioPlaybackEnabled", 0);
		AudioListener.volume = 0f;
		SoundManager.SetVolume(0f);
		NGUITools.soundVolume = 0;
		SoundManager.MuteMusic(true);
		SoundManager.Pause();
	}
}
