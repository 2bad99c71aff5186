using UnityEngine;

/// <summary>
/// Shrinks its label when the number in it has more digits than fit.
/// </summary>
[RequireComponent(typeof(UILabel))]
public class LimitIntLabelTextSize : MonoBehaviour
{
	public int maxDigits = 7;

	private bool initialized;
	private Vector3 originalScale;

	public void checkLabelDigits()
	{
		if (!initialized)
		{
			initialized = true;
			originalScale = transform.localScale;
		}

		int digits = 0;
		foreach (char c in GetComponent<UILabel>().text)
		{
			if (char.IsDigit(c))
			{
				digits++;
			}
		}
		transform.localScale = digits > maxDigits ? originalScale * ((float)maxDigits / digits) : originalScale;
	}
}
