using UnityEngine;

/// <summary>
/// Particles that play on a slider while it fills.
/// </summary>
public class SliderParticleEffect : MonoBehaviour
{
	public ParticleSystem particles;

	public void StartEffect()
	{
		particles.Play();
	}

	public void StopEffect()
	{
		particles.Stop();
	}
}
