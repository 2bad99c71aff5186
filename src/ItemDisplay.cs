using UnityEngine;

/// <summary>
/// One item of a store slot or receipt: the consumable's icon at a size and the amount under it.
/// </summary>
public class ItemDisplay : MonoBehaviour
{
	[SerializeField] private UISprite icon;
	[SerializeField] private UILabel valueLabel;

	/// <summary>
	/// The icon is named after the consumable and the scale, e.g. "credits_3".
	/// </summary>
	public void SetSprite(Consumable consumable, int scale)
	{
		icon.spriteName = consumable + "_" + scale;
	}

	public void SetValue(string value)
	{
		valueLabel.text = value;
	}

	public void Show()
	{
		NGUITools.SetActive(gameObject, true);
	}

	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
