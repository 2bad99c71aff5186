/*
 * Collects and checks an email address in a pop-up. OnEmailLabelInput stores the typed text, and
 * the submit button dispatches a global event that OnClickUpdateMail handles. That handler either
 * shows the error label or saves the address on the player, hides the pop-up, reports the email
 * goal complete and requests a data flush when the API is reachable.
 */
using System;
using System.Text.RegularExpressions;
using Com.EpixCode.Util.Events;
using UnityEngine;

public class EmailCollectionPopUp : MonoBehaviour
{
	[SerializeField]
	private UILabel errorMessageLabel;

	[SerializeField]
	private UILabel emailInputLabel;

	[SerializeField]
	private GameObject submitButton;

	private string userEmail = string.Empty;

	public void Awake()
	{
		// The listener is registered in Awake and removed in OnDestroy, so it lasts as long as the
		// pop-up object.
		EventExtension.AddGlobalEventListener(this, "OnClickUpdateMail", new Action<IEventObject>(OnClickUpdateMail), 1);
		UIEventListener.Get(submitButton).onClick += delegate(GameObject button) { button.DispatchEvent("OnClickUpdateMail"); };
	}

	public void OnEnable()
	{
		NGUITools.SetActive(errorMessageLabel.gameObject, false);
		emailInputLabel.text = Localization.Localize("add_email_address", "Email Address");
	}

	public void OnEmailLabelInput(string input)
	{
		userEmail = input;
		NGUITools.SetActive(errorMessageLabel.gameObject, false);
	}

	public void OnClickUpdateMail(IEventObject obj)
	{
		// An empty entry shows the same error as a malformed one, and the next input through
		// OnEmailLabelInput hides it again.
		if (userEmail.Length == 0)
		{
			NGUITools.SetActive(errorMessageLabel.gameObject, true);
		}
		else if (!isValidEmail(userEmail))
		{
			NGUITools.SetActive(errorMessageLabel.gameObject, true);
		}
		else
		{
			App.Player.Email = userEmail;
			App.Player.SaveState();
			NGUITools.SetActive(gameObject, false);
			DailyGoalsManager.sendEvent(GoalType.Action, 0, 0m, "goal_subscribe_by_email", true, null);
			if (App.ApiRequester.Reachable())
			{
				ServerHandler.Instance.RequestDataFlush();
			}
		}
	}

	private void Close()
	{
		NGUITools.SetActive(gameObject, false);
	}

	private bool isValidEmail(string email)
	{
		// \A and \Z anchor the match to the whole string, and IgnoreCase lets uppercase letters
		// match the lowercase classes.
		string pattern = "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z";
		Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
		return regex.IsMatch(email);
	}

	private void OnDestroy()
	{
		EventExtension.RemoveGlobalEventListener(this, "OnClickUpdateMail", new Action<EpixEvents.EventObject>(OnClickUpdateMail));
	}
}
