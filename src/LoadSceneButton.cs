using UnityEngine;

/// <summary>
/// A button that loads its scene when clicked.
/// </summary>
public class LoadSceneButton : MonoBehaviour
{
	public string sceneName;

	public void OnClick()
	{
		SLCWrapper.LoadLevel(sceneName);
	}
}
