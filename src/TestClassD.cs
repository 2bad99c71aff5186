/*
 * Registers itself under its id on Start, running any waiting callbacks.
 */
using UnityEngine;

public class TestClassD : MonoBehaviour
{
    public const string id = "TestClassD";
	
    void Start()
    {
        Debug.Log(" Hi ! I am Test Class D Registering");
        InstantiatorManager.RegisterInstance(id, this);
    }
}
