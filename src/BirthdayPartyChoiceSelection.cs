/*
 * Wires the choice buttons and a random-pick button, passes the index of the clicked choice to the
 * current birthday slot machine's SelectFeatureSet, and hides the panel after either click.
 */
using UnityEngine;
using System.Collections.Generic;

public class BirthdayPartyChoiceSelection : MonoBehaviour
{
	public List<GameObject> choiceButtons;
	public UIButton randomPick;
	public int chosenIndex = -1;

	void Start()
	{
		for(int i=0; i<choiceButtons.Count; ++i)
		{
			UIEventListener.Get(choiceButtons[i].gameObject).onClick += onChoiceClicked;
		}
		
		UIEventListener.Get(randomPick.gameObject).onClick += onRandomPickClicked;
	}
	
	public void Show()
	{
		// Reset chosen index.
		chosenIndex = -1;
		
		NGUITools.SetActive(gameObject, true);
	}
	
	void onChoiceClicked(GameObject sender) 
	{
		for(int i=0; i<choiceButtons.Count; ++i)
		{
			// There is no break, so if one object appears twice the last index wins; a sender that
			// is not in the list leaves chosenIndex at -1 from Show.
			if(choiceButtons[i] == sender)
			{
				chosenIndex = i;
			}
		}
				
		BirthdaySlotMachine machine = MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine as BirthdaySlotMachine;
		machine.SelectFeatureSet(chosenIndex);
		NGUITools.SetActive(gameObject, false);
	}
	
	void onRandomPickClicked(GameObject sender) 
	{
		NGUITools.SetActive(gameObject, false);
	}
}
