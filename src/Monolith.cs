using UnityEngine;

/// <summary>
/// The one object that stays for the whole run: found in the scene, else created when first
/// asked for, and kept across scene loads.
/// </summary>
public class Monolith : MonoSingletonSelfGenerating<Monolith>
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}
