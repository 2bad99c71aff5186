using UnityEngine;

/// <summary>
/// Counts the number in the UILabel on this object from one value to another: after a delay, over
/// tickDuration seconds, written with a number format.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class TickUpLabel : MonoBehaviour
{
	public enum TickOptions
	{
		/// <summary>Only counts upwards: a target at or below the start is shown at once.</summary>
		TickUpOnly
	}

	[SerializeField] private float tickDuration = 1.0f;

	private decimal from;
	private decimal target;
	private string format;
	private float delayLeft;
	private float elapsed;
	private bool ticking;

	/// <summary>
	/// Shows the start value at once and counts to the target while the object is active. The label
	/// may still be inactive when this is called; the count starts once it is shown.
	/// </summary>
	public void TickTo(decimal target, decimal from, string format, float delay, TickOptions options)
	{
		this.target = target;
		this.from = from;
		this.format = format;
		delayLeft = delay;
		elapsed = 0f;

		if (options == TickOptions.TickUpOnly && target <= from)
		{
			ticking = false;
			Label.text = target.ToString(format);
			return;
		}

		ticking = true;
		Label.text = from.ToString(format);
	}

	private void Update()
	{
		if (!ticking)
		{
			return;
		}

		if (delayLeft > 0f)
		{
			delayLeft -= Time.deltaTime;
			return;
		}

		elapsed += Time.deltaTime;
		if (elapsed >= tickDuration)
		{
			ticking = false;
			Label.text = target.ToString(format);
			return;
		}

		decimal value = decimal.Floor(from + (target - from) * (decimal)(elapsed / tickDuration));
		Label.text = value.ToString(format);
	}

	private UILabel Label
	{
		get
		{
			return GetComponent<UILabel>();
		}
	}
}
