/*
 * Sets a popup's message, localized when asked, and shows the OK button, the Close button, both or
 * neither according to the PromptType. With the defaults, only OK shows and the message is used as
 * given.
 */
using UnityEngine;

public enum PromptType {
    None,
    OK,
    CLOSE,
    OK_CLOSE
}

public class GeneralStoreMessagePopup : MonoBehaviour
{
    [SerializeField] private UILabel messageLabel;
    [SerializeField] private GameObject buttonOk;
    [SerializeField] private GameObject buttonClose;
    
    public void Setup(string message, PromptType prompt = PromptType.OK, bool messageIsLocalizationKey = false)
    {
		string text = string.Empty;
		if (messageIsLocalizationKey) {
			text = Localization.Localize(message);
		} else {
			text = message;
		}
        messageLabel.text = text;
        // OK_CLOSE turns on both buttons, and None turns off both.
        bool buttonOkActive = prompt == PromptType.OK || prompt == PromptType.OK_CLOSE;
        NGUITools.SetActive(buttonOk, buttonOkActive);
        bool buttonCloseActive = prompt == PromptType.CLOSE || prompt == PromptType.OK_CLOSE;
        NGUITools.SetActive(buttonClose, buttonCloseActive);
    }
}
