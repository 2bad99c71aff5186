using System;
using UnityEngine;

/// <summary>
/// Lays out the lobby carousel's items. On Start it announces itself (RegisterForCarousel); once
/// its starting items are placed it is ready and says so (OnRecyclerReady, with its id).
/// </summary>
public class CarouselRecycler : MonoBehaviour
{
	public static event Action<CarouselRecycler> RegisterForCarousel;
	public static event Action<string> OnRecyclerReady;

	public string carouselID = "default";
	public float itemSpacing = 300f;

	/// <summary>
	/// True once the starting items are placed.
	/// </summary>
	public bool IsReady { get; private set; }

	void Start()
	{
		if (RegisterForCarousel != null)
		{
			RegisterForCarousel(this);
		}
	}

	/// <summary>
	/// Places the active items side by side, itemSpacing apart.
	/// </summary>
	public void InitStartingObjects()
	{
		int index = 0;
		foreach (Transform item in transform)
		{
			if (item.gameObject.activeSelf)
			{
				item.localPosition = new Vector3(index * itemSpacing, 0, item.localPosition.z);
				index++;
			}
		}

		IsReady = true;
		if (OnRecyclerReady != null)
		{
			OnRecyclerReady(carouselID);
		}
	}
}
