using UnityEngine;

/// <summary>
/// The ordinal ending of a place number ("st", "nd", "rd", "th"), shown by the UILabel on this
/// object next to the number's own label.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class Ordinal : MonoBehaviour
{
	/// <summary>
	/// The ending for num: 1st, 2nd, 3rd, 4th ... 11th, 12th, 13th ... 21st, 22nd; empty for 0 or
	/// less, where no place is shown.
	/// </summary>
	public static string AddOrdinal(int num)
	{
		if (num <= 0)
		{
			return string.Empty;
		}

		switch (num % 100)
		{
		case 11:
		case 12:
		case 13:
			return "th";
		}

		switch (num % 10)
		{
		case 1:
			return "st";
		case 2:
			return "nd";
		case 3:
			return "rd";
		default:
			return "th";
		}
	}

	public void SetOrdinalString(int place)
	{
		GetComponent<UILabel>().text = AddOrdinal(place);
	}
}
