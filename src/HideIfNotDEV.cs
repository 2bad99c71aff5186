using UnityEngine;

public class HideIfNotDEV : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Always hides its object, whatever the build.
		NGUITools.SetActive(gameObject, false);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
