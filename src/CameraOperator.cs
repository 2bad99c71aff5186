using UnityEngine;

/// <summary>
/// Turns its camera's object on and off.
/// </summary>
public class CameraOperator : MonoBehaviour
{
	public void TurnOn()
	{
		NGUITools.SetActive(gameObject, true);
	}

	/// <summary>False, and nothing done, when the camera was already off.</summary>
	public bool TurnOff()
	{
		if (!gameObject.activeInHierarchy)
		{
			return false;
		}
		NGUITools.SetActive(gameObject, false);
		return true;
	}

	public void TurnOffImmediate()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
