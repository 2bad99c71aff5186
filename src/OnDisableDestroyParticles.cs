/*
 * Collects every ParticleSystem on this object and its descendants at Start, and clears their
 * particles whenever the object is disabled or DestroyParticles is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class OnDisableDestroyParticles : MonoBehaviour
{
    public List<ParticleSystem> particleSystems = new List<ParticleSystem>();
    void Start()
    {
        // Clearing first drops systems assigned in the inspector, so the list holds only what the
        // walk finds.
        particleSystems.Clear();
        GrabAllParticleSystemRecursively(transform);
    }
    void OnDisable()
    {
        DestroyParticles();
    }
    public void DestroyParticles()
    {
        if (particleSystems != null && particleSystems.Count > 0)
        {
            for (int i = 0; i < particleSystems.Count; i++)
            {
                particleSystems[i].Clear(true);
            }
        }
    }
    void GrabAllParticleSystemRecursively(Transform t)
    {
        ParticleSystem currentSystem = t.GetComponent<ParticleSystem>();
        if (currentSystem != null)
        {
            particleSystems.Add(currentSystem);
        }
        if (t.childCount > 0)
        {
            foreach (Transform child in t)
            {
                GrabAllParticleSystemRecursively(child);
            }
        }
    }
}
