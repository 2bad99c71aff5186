/*
 * A component with only an empty public constructor and no behaviour.
 */
using UnityEngine;

public class NoInternetConnectionMessage : MonoBehaviour {
	public NoInternetConnectionMessage() {}
}
