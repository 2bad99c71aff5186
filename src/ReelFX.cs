using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An effect shown over one reel. Each effect type is a subclass; ReelFXRoot makes one copy of the
/// effect's prefab per reel and plays or stops it by type and reel. Playing shows the effect,
/// stopping hides it.
/// </summary>
public abstract class ReelFX : MonoBehaviour
{
	[NonSerialized]
	public int reel;

	public virtual void Play()
	{
		NGUITools.SetActive(gameObject, true);
	}

	public virtual void Stop()
	{
		NGUITools.SetActive(gameObject, false);
	}

	/// <summary>
	/// Holds the effect prefabs and their per-reel copies. A prefab can also be loaded by name
	/// from Resources/ReelFX/ when a machine needs it.
	/// </summary>
	public class ReelFXRoot : MonoBehaviour
	{
		public List<ReelFX> effectPrefabs = new List<ReelFX>();

		private Dictionary<Type, ReelFX[]> effects = new Dictionary<Type, ReelFX[]>();

		public void LoadOnDemand(string prefabName)
		{
			ReelFX prefab = Resources.Load("ReelFX/" + prefabName, typeof(ReelFX)) as ReelFX;
			if (prefab == null)
			{
				D.LogClientError("Did not find reel effect " + prefabName, null);
				return;
			}
			effectPrefabs.Add(prefab);
		}

		/// <summary>
		/// The copy of the effect T on the reel, made from its prefab the first time it is asked
		/// for; null when no prefab of that type is held.
		/// </summary>
		public T GetReelFX<T>(int reel) where T : ReelFX
		{
			ReelFX[] copies;
			if (!effects.TryGetValue(typeof(T), out copies))
			{
				ReelFX prefab = effectPrefabs.Find(p => p is T);
				if (prefab == null)
				{
					return null;
				}
				copies = CreateCopies(prefab);
				effects.Add(typeof(T), copies);
			}
			return copies[reel] as T;
		}

		private ReelFX[] CreateCopies(ReelFX prefab)
		{
			ReelsManager reelsManager = MonoSingleton<ReelsManager>.Instance;
			ReelFX[] copies = new ReelFX[reelsManager.reels.Length];
			for (int i = 0; i < copies.Length; i++)
			{
				GameObject go = NGUITools.AddChild(gameObject, prefab.gameObject);
				go.name = prefab.name + " " + i;
				copies[i] = go.GetComponent<ReelFX>();
				copies[i].reel = i;
				go.transform.position = reelsManager.GetReelAnchorPoint(i, UIAnchor.Side.Center);
				NGUITools.SetActive(go, false);
			}
			return copies;
		}

		public void Play<T>(int reel) where T : ReelFX
		{
			T fx = GetReelFX<T>(reel);
			if (fx)
			{
				fx.Play();
			}
		}

		public void Stop<T>(int reel) where T : ReelFX
		{
			T fx = GetReelFX<T>(reel);
			if (fx)
			{
				fx.Stop();
			}
		}

		/// <summary>
		/// Stops the effect on every reel.
		/// </summary>
		public void Stop<T>() where T : ReelFX
		{
			for (int i = 0; i < MonoSingleton<ReelsManager>.Instance.reels.Length; i++)
			{
				Stop<T>(i);
			}
		}
	}

	/// <summary>
	/// Lights racing round the reel's border while it spins longer for a near hit.
	/// </summary>
	public class ReelFXTypeReelBorderRacer : ReelFX
	{
	}

	/// <summary>
	/// A burst of particles when a winning streak turns a reel wild.
	/// </summary>
	public class ReelFXTypeStreakParticleBurst : ReelFX
	{
		public ParticleSystem burst;

		public override void Play()
		{
			base.Play();
			burst.Play();
		}
	}

	/// <summary>
	/// Flames round the reels during a hot streak.
	/// </summary>
	public class ReelFXTypeFlamingReelBorder : ReelFX
	{
	}

	/// <summary>
	/// A symbol growing to fill the whole reel.
	/// </summary>
	public class ReelFXTypeExpandingSymbol : ReelFX
	{
		public FullSymbolGrowEffect fullSymbolGrowEffect;

		public override void Play()
		{
			base.Play();
			fullSymbolGrowEffect.Grow(reel);
		}
	}
}
