using UnityEngine;

/// <summary>
/// One wedge of the bonus wheel: the value it pays and the colours of its grade. The wedge object
/// takes the grade's unique name.
/// </summary>
public class BonusWheelWedge : MonoBehaviour
{
	public UILabel valueLabel;
	public UISprite wedgeSprite;
	public UISprite frameSprite;
	public UISprite effectSprite;

	public void SetWedge(int value, string uniqueName, Color textColor, Color effectColor, Color wedgeColor, Color frameColor)
	{
		gameObject.name = uniqueName;
		valueLabel.text = value.ToString("#,##0");
		valueLabel.color = textColor;
		effectSprite.color = effectColor;
		wedgeSprite.color = wedgeColor;
		frameSprite.color = frameColor;
	}
}
