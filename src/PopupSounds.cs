/*
 * Plays the popup open sound when this object is enabled and the close sound when disabled, only
 * while sound is on and the sounds asset exists.
 */
using UnityEngine;

[AddComponentMenu("SuperLuckyCasino/UI/Sound/Popup Sounds (Super Lucky Casino)")]
public class PopupSounds : MonoBehaviour
{
	private bool quitting = false;
	void OnApplicationQuit()
	{
		// Unity disables objects during shutdown, so this flag keeps the close sound from playing
		// on quit.
		quitting = true;
	}
	
	void OnEnable()
	{
		if (!SoundStateManager.isSoundEnabled)
		{
			return;
		}
		if (MonoSingletonInstantiateFromResources<SlotsSounds>.Instance)
		{
			SoundManager.PlayCappedSFX(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.general.popupOpen, "UI", float.MaxValue, float.MaxValue);
		}
	}
	
	void OnDisable()
	{
		if (!SoundStateManager.isSoundEnabled)
		{
			return;
		}
		if (quitting)
		{
			return;
		}
		if (MonoSingletonInstantiateFromResources<SlotsSounds>.Instance)
		{
			SoundManager.PlayCappedSFX(MonoSingletonInstantiateFromResources<SlotsSounds>.Instance.general.popupClose, "UI", float.MaxValue, float.MaxValue);
		}
	}
}
