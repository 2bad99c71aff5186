using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps, per reel strip, the transforms of its symbols with the camera they are seen through,
/// so the screen place of any reel symbol can be found from outside the reels.
/// </summary>
public class SymbolPositions2D : MonoSingleton<SymbolPositions2D>
{
	public class PositionStrip
	{
		public List<Transform> symbols = new List<Transform>();
		public List<Camera> cameras = new List<Camera>();

		public void Add(Transform symbol, Camera camera)
		{
			symbols.Add(symbol);
			cameras.Add(camera);
		}
	}

	public List<PositionStrip> strips = new List<PositionStrip>();

	public PositionStrip CreateStrip()
	{
		PositionStrip strip = new PositionStrip();
		strips.Add(strip);
		return strip;
	}
}
