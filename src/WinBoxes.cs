using UnityEngine;

/// <summary>
/// One WinBoxHighlighter per reel position, made under the reels' highlighters panel when the
/// reels are built, plus the darkening behind them and the effects that fly from a symbol to a
/// place in the HUD.
/// </summary>
public class WinBoxes : MonoSingleton<WinBoxes>
{
	public WinBoxHighlighter winBoxPrefab;
	[Tooltip("Drawn over the reels, under the highlighted symbols, to darken the rest")]
	public UISprite darkenBG;
	public float darkenAlpha = 0.6f;
	public float darkenTime = 0.25f;

	[Header("Flying effects")]
	public GameObject flyingStarPrefab;
	public GameObject flyingPowerUpPrefab;
	public GameObject flyingBiblePrefab;
	public float flyTime = 0.8f;

	[System.NonSerialized]
	private WinBoxHighlighter[,] highlighters = new WinBoxHighlighter[0, 0];

	private SlotMachine Machine
	{
		get { return MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine; }
	}

	public void CreateWinBoxes()
	{
		ReelsManager reelsManager = MonoSingleton<ReelsManager>.Instance;
		foreach (WinBoxHighlighter old in highlighters)
		{
			NGUITools.Destroy(old.gameObject);
		}
		highlighters = new WinBoxHighlighter[Machine.numberOfReels, Machine.numberOfRows];
		for (int reel = 0; reel < Machine.numberOfReels; reel++)
		{
			for (int row = 0; row < Machine.numberOfRows; row++)
			{
				GameObject go = NGUITools.AddChild(reelsManager.highlightersPanel.gameObject, winBoxPrefab.gameObject);
				go.name = "WinBox " + reel + "," + row;
				go.transform.position = reelsManager.GetSymbolPosition(reel, row, 0);
				highlighters[reel, row] = go.GetComponent<WinBoxHighlighter>();
				highlighters[reel, row].SwapTopSprite(Machine.GetSymbol(reel, row));
				highlighters[reel, row].Clear();
			}
		}
		Undarken();
	}

	public WinBoxHighlighter GetWinBoxHighlighter(int reel, int row)
	{
		return highlighters[reel, row];
	}

	/// <summary>
	/// Highlights the symbol at reel and row after the delay, in the colour, with the symbol drawn
	/// on top if asked. flashCount -1 keeps the box until it is hidden. A prehighlight marks a
	/// special symbol as its reel stops; it goes when the reels settle.
	/// </summary>
	public void AddWinBox(int reel, int row, float delay, Color color, bool showTopSymbol, int flashCount = -1, bool playEffect = true, bool prehighlight = false)
	{
		WinBoxHighlighter highlighter = highlighters[reel, row];
		highlighter.SwapTopSprite(Machine.GetSymbol(reel, row));
		highlighter.Show(delay, color, showTopSymbol, flashCount, playEffect);
	}

	public void AddWinBoxLightning(int reel, int row)
	{
		highlighters[reel, row].ShowLightning();
	}

	/// <summary>
	/// Hides every box; locked symbols keep their lock unless includeLocked.
	/// </summary>
	public void HideAll(bool includeLocked)
	{
		foreach (WinBoxHighlighter highlighter in highlighters)
		{
			if (includeLocked)
			{
				highlighter.Clear();
			}
			else
			{
				highlighter.HideBox();
			}
		}
	}

	public void SetTopSymbolAlwaysActive(int reel, int row, bool state)
	{
		highlighters[reel, row].SetTopSymbolAlwaysActive(state);
	}

	public void LockSymbol(int reel, int row, bool locked, bool showTopSymbol, bool skipEffect)
	{
		highlighters[reel, row].SwapTopSprite(Machine.GetSymbol(reel, row));
		highlighters[reel, row].Lock(locked, showTopSymbol, skipEffect);
	}

	/// <summary>
	/// Frees the positions that are no longer locked on the machine.
	/// </summary>
	public void ClearLocks()
	{
		for (int reel = 0; reel < Machine.numberOfReels; reel++)
		{
			for (int row = 0; row < Machine.numberOfRows; row++)
			{
				if (highlighters[reel, row].IsLocked && !Machine.symbolsLocked[reel, row])
				{
					highlighters[reel, row].Lock(false, false, true);
				}
			}
		}
	}

	public void SynchronizeEffects()
	{
		foreach (WinBoxHighlighter highlighter in highlighters)
		{
			highlighter.RestartEffect();
		}
	}

	public void DarkenReels()
	{
		CancelInvoke("Undarken");
		NGUITools.SetActive(darkenBG.gameObject, true);
		TweenAlpha.Begin(darkenBG.gameObject, darkenTime, darkenAlpha);
	}

	public void Undarken()
	{
		CancelInvoke("Undarken");
		TweenAlpha.Begin(darkenBG.gameObject, darkenTime, 0f);
	}

	/// <summary>
	/// Darkens the reels and lifts the darkening again after the time.
	/// </summary>
	public void DarkenReelsTimed(float time)
	{
		DarkenReels();
		Invoke("Undarken", time);
	}

	/// <summary>
	/// A star flies from the symbol to the target after the delay, showing the text; on arrival
	/// "OnFlyingStarArrived" is sent to the receiver with the reel. The symbol is highlighted
	/// unless highlightSymbol is false.
	/// </summary>
	public void CreateFlyingStarEffect(int reel, int row, Transform target, string text, GameObject receiver, float delay, bool highlightSymbol = true)
	{
		if (highlightSymbol)
		{
			AddWinBox(reel, row, delay, Color.white, true);
		}
		Fly(flyingStarPrefab, reel, row, target, delay, text, receiver);
	}

	public void CreateFlyingPowerUpEffect(int reel, int row, Transform target)
	{
		Fly(flyingPowerUpPrefab, reel, row, target, 0, string.Empty, null, "OnPowerUpCharge");
	}

	public void CreateFlyingBibleEffect(int reel, int row, Transform target)
	{
		Fly(flyingBiblePrefab, reel, row, target, 0, string.Empty, null);
	}

	/// <summary>
	/// The arrival notification, when given, is posted as the flyer lands (a power charge reaching the meter).
	/// </summary>
	private void Fly(GameObject prefab, int reel, int row, Transform target, float delay, string text, GameObject receiver, string arrivalNotification = null)
	{
		GameObject flyer = NGUITools.AddChild(MonoSingleton<ReelsManager>.Instance.highlightersPanel.gameObject, prefab);
		flyer.transform.position = MonoSingleton<ReelsManager>.Instance.GetSymbolPosition(reel, row, 0);
		UILabel label = flyer.GetComponentInChildren<UILabel>();
		if (label)
		{
			label.text = text;
		}
		Vector3 destination = flyer.transform.parent.InverseTransformPoint(target.position);
		Go.to(flyer.transform, flyTime, new GoTweenConfig()
			.localPosition(destination, false)
			.setEaseType(GoEaseType.QuadOut)
			.setDelay(delay)
			.onComplete(arrived =>
			{
				if (receiver)
				{
					receiver.SendMessage("OnFlyingStarArrived", reel, SendMessageOptions.DontRequireReceiver);
				}
				if (arrivalNotification != null)
				{
					NotificationCenter.DefaultCenter.PostNotification(this, arrivalNotification);
				}
				NGUITools.Destroy(flyer);
			}));
	}
}
