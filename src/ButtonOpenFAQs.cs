/*
 * Opens the FAQ screen through the HelpshiftPlugin singleton on a click message.
 */
using UnityEngine;

public class ButtonOpenFAQs : MonoBehaviour {

    private void OnClick()
    {
        HelpshiftPlugin.Instance.ShowFAQs();
    }
}
