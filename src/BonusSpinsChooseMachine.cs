/*
 * When enabled, allows machine launching and fills the choose-a-machine prompt with the bonus spin
 * count.
 */
using UnityEngine;

public class BonusSpinsChooseMachine : MonoSingleton<BonusSpinsChooseMachine>
{
	public UILabel chooseAMachine;
	
	void OnEnable()
	{
		MonoSingleton<MachineStateManager>.Instance.AllowMachineLaunching(true);
		OnLocalize();
	}
	
	void OnLocalize()
	{
		if(!SpecialsManager.IsActive(SpecialsManager.extra_bonus_spins))
		{
			chooseAMachine.text = string.Format("[ffffff]"+Localization.Localize("choose_a_machine",string.Empty)+"[-]",Game.numberOfBonusSpins);
		}
		else
		{
			// While the extra spins special is active, the count sits outside the white colour
			// markup, so it shows in the surrounding colour.
			chooseAMachine.text = string.Format("[ffffff]"+Localization.Localize("choose_a_machine",string.Empty)+"[-]","[-]"+Game.numberOfBonusSpins+"[ffffff]");
		}
	}
}
