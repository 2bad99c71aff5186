using UnityEngine;

/// <summary>
/// A label drawn over a copy of itself that serves as its shadow; both always hold the same text.
/// </summary>
public class UILabelWithShadow : MonoBehaviour
{
	[SerializeField] private UILabel label;
	[SerializeField] private UILabel shadow;

	public string text
	{
		get
		{
			return label.text;
		}
		set
		{
			label.text = value;
			shadow.text = value;
		}
	}
}
