/*
 * Exercises InstantiatorManager: A and B are created by name, A is requested again, destroyed and
 * recreated, then C is looked up without creation and B is destroyed at once and looked up without
 * creation.
 */
using UnityEngine;
using System.Collections;

public class TestInstantiatorManager : MonoBehaviour
{
    public TestClassA instA;
    public TestClassB instB;
    public TestClassA instA2;
    public TestClassC instC;
	
    void Awake()
    {
        instA = InstantiatorManager.GetInstanceOfType(TestClassA.id,true,null) as TestClassA;
    }
	
    // Use this for initialization
    void Start()
    {
        instB = InstantiatorManager.GetInstanceOfType(TestClassB.id,true,null) as TestClassB;
    }
	
	
    void OnEnable()
    {
        // OnEnable follows Awake, so this returns the A created there.
        instA2 = InstantiatorManager.GetInstanceOfType(TestClassA.id,true,null) as TestClassA;
        StartCoroutine(testDeleteCaseDestroy());
        Invoke("testNull", 1f);
    }
    
    void testNull()
    {
        Debug.Log("test Null ?");
        // Nothing registers C, so with creation off this logs null.
        instC = InstantiatorManager.GetInstanceOfType(TestClassC.id,false,null) as TestClassC;
        Debug.Log(instC);
    }
    
    IEnumerator testDeleteCaseDestroy()
    {
        Destroy(instA2.gameObject);
        yield return new WaitForEndOfFrame();
        // By the end of the frame the destroyed A equals null, so a new A is created.
        instA2 = InstantiatorManager.GetInstanceOfType(TestClassA.id,true,null) as TestClassA;
        Invoke("testDeleteImmediateCase", 1);
    }
    
    void testDeleteImmediateCase()
    {
        DestroyImmediate(instB.gameObject);
        // DestroyImmediate nulls the entry at once, and with creation off this returns null.
        instB = InstantiatorManager.GetInstanceOfType(TestClassB.id,false,null) as TestClassB;
    }
}
