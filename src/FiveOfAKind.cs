/*
 * Emits one blast particle a delay after enabling; clears particles on disable.
 */
using UnityEngine;

public class FiveOfAKind : MonoBehaviour 
{
	public ParticleSystem blast;
	public float delay = 0.45f;

	void OnEnable()
	{
		Invoke("Blast", delay);
	}

	void OnDisable()
	{
		blast.Clear();
	}

	private void Blast()
	{
		blast.Emit(1);
	}
}
