using UnityEngine;

/// <summary>
/// The tip shown after the bet is changed, with the new total bet.
/// </summary>
public class UIChangeBetTipInfo : MonoSingleton<UIChangeBetTipInfo>
{
	public UILabel betLabel;

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		betLabel.text = MetricSystem.ConvertCurrencyToMetric(MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.currentPlayPrice, 2, 0, 2, 10);
	}
}
