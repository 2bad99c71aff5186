/*
 * Invite and Close do nothing; only Dequeue acts, and it deactivates the popup.
 */
using UnityEngine;

public class FacebookInvitePopup : MonoBehaviour {
	public void Invite() {
	}


	public void Close() {
	}

	void Dequeue () {
		NGUITools.SetActive( gameObject, false );
	}
}
