/*
 * Leaves a callback for an unregistered D without creating it, then destroys itself at once;
 * OnDestroy removes that callback so a later D registration does not call into this destroyed
 * object.
 */
using UnityEngine;

public class TestInstantiatorManagerNulls : MonoBehaviour
{
    void Awake()
    {
        testB();
    }
	
    void OnDestroy()
    {
        InstantiatorManager.RemoveCallback(TestClassD.id, onTestClassD);
    }
	
    //Debug Case
    void testA()
    {
        Debug.Log("Registering for D");
        InstantiatorManager.GetInstanceOfType(TestClassD.id, false, onTestClassD);
    }
    
    //Debug Case
    void testB()
    {
        Debug.Log("Registering for D");
        InstantiatorManager.GetInstanceOfType(TestClassD.id, false, onTestClassD);
        
        Debug.Log("Class deleted");
        DestroyImmediate(gameObject);
    }
    
    private void onTestClassD(Component comp)
    {
        Debug.Log("D is Registered Callback ");
    }
    
}
