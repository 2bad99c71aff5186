using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The bonus wheel's grades and wedge order, read from the TextAsset "BonusWheel", and the player's
/// wheel spins: kept in the player's properties with the time of the last free spin, one free spin
/// added every freeSpinHours. "BonusWheelUpdateUI" is dispatched on this object when the spins change.
/// </summary>
public class BonusWheelManager : MonoSingletonSelfGenerating<BonusWheelManager>
{
	private const string RESOURCE = "BonusWheel";

	/// <summary>
	/// One prize value of the wheel and the colours of its wedges. BonusWheelWindow fills in angle
	/// and highlightAngle when it lays the wheel out.
	/// </summary>
	[Serializable]
	public class WedgeGrade
	{
		public int value;
		public string uniqueName;
		public Color textColor;
		public Color effectColor;
		public Color wedgeColor;
		public Color frameColor;
		public float angle;
		public float highlightAngle;
	}

	/// <summary>Grade 0 is the jackpot.</summary>
	public WedgeGrade[] wedgeGrades;

	/// <summary>Set by whoever opens the wheel to show its store group first; the window clears it.</summary>
	public bool openStoreFirst = false;

	private List<decimal> plainWheelOrder = new List<decimal>();
	private List<decimal> jackpotWheelOrder = new List<decimal>();
	private int freeSpinHours;
	private TimeSpan remaining;

	/// <summary>
	/// The value of each wedge around the wheel; with the jackpot wedge bought, one more wedge is a
	/// jackpot, as in Economy's wheel.
	/// </summary>
	public List<decimal> wheelOrder
	{
		get
		{
			return HasPurchasedJackpotWedge ? jackpotWheelOrder : plainWheelOrder;
		}
	}

	public bool HasPurchasedJackpotWedge
	{
		get
		{
			return App.Player.Properties.twoJackpotWedges > 0;
		}
	}

	public int NumberOfSpins
	{
		get
		{
			return App.Player.Properties.wheel_spins;
		}
	}

	public string TimerMessage
	{
		get
		{
			return remaining.Hours.ToString() + ":" + remaining.Minutes.ToString("00") + ":" + remaining.Seconds.ToString("00");
		}
	}

	private void Awake()
	{
		TextAsset asset = Resources.Load(RESOURCE) as TextAsset;
		Dictionary<string, object> data = Json.Deserialize(asset.text) as Dictionary<string, object>;

		List<object> grades = (List<object>)data["grades"];
		wedgeGrades = new WedgeGrade[grades.Count];
		for (int i = 0; i < grades.Count; i++)
		{
			Dictionary<string, object> grade = (Dictionary<string, object>)grades[i];
			wedgeGrades[i] = new WedgeGrade();
			wedgeGrades[i].value = Convert.ToInt32(grade["value"]);
			wedgeGrades[i].uniqueName = (string)grade["uniqueName"];
			wedgeGrades[i].textColor = ReadColor(grade["textColor"]);
			wedgeGrades[i].effectColor = ReadColor(grade["effectColor"]);
			wedgeGrades[i].wedgeColor = ReadColor(grade["wedgeColor"]);
			wedgeGrades[i].frameColor = ReadColor(grade["frameColor"]);
		}

		foreach (object value in (List<object>)data["wheelOrder"])
		{
			plainWheelOrder.Add(Convert.ToDecimal(value));
		}
		foreach (object value in (List<object>)data["jackpotWheelOrder"])
		{
			jackpotWheelOrder.Add(Convert.ToDecimal(value));
		}

		freeSpinHours = Convert.ToInt32(data["freeSpinHours"]);
	}

	private void Update()
	{
		remaining = App.Player.Properties.last_wheel_spin.AddHours(freeSpinHours) - DateTime.UtcNow;

		// The free spin is added once the time is up, and the clock starts again from now.
		if (remaining.TotalSeconds <= 0)
		{
			SaveSpins(NumberOfSpins + 1, DateTime.UtcNow);
			remaining = TimeSpan.FromHours(freeSpinHours);
		}
	}

	/// <summary>
	/// Index into wedgeGrades of the grade with this value; -1 when no grade has it.
	/// </summary>
	public int GetGradeIndexFromValue(decimal value)
	{
		for (int i = 0; i < wedgeGrades.Length; i++)
		{
			if (wedgeGrades[i].value == value)
			{
				return i;
			}
		}
		return -1;
	}

	public void AddSpins(int count)
	{
		SaveSpins(NumberOfSpins + count, App.Player.Properties.last_wheel_spin);
	}

	public void RemoveSpins(int count)
	{
		SaveSpins(NumberOfSpins - count, App.Player.Properties.last_wheel_spin);
	}

	private void SaveSpins(int spins, DateTime lastFreeSpin)
	{
		App.Player.Properties.SaveWheelSpins(spins, lastFreeSpin);
		App.Player.SaveState();
		gameObject.DispatchEvent("BonusWheelUpdateUI");
	}

	private static Color ReadColor(object value)
	{
		List<object> rgba = (List<object>)value;
		return new Color(Convert.ToSingle(rgba[0]), Convert.ToSingle(rgba[1]), Convert.ToSingle(rgba[2]), Convert.ToSingle(rgba[3]));
	}
}
