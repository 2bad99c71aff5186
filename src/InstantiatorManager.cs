/*
 * Keeps one component per type name in static registries and hands it out, either creating it at
 * once on a new GameObject, loading a prefab from Resources over later frames, or taking one that
 * registers itself. Callers that arrive before an instance exists can leave callbacks, which run
 * with the component when it is created, loaded or registered. Resource loads and parenting are
 * only queued by the static methods and are carried out in Update of a live InstantiatorManager,
 * so neither happens without one in the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class InstantiatorManager : PersistentGameObject
{
    /// <summary>
    /// Shared scratch slots that each creation or load overwrites; read them only right after they
    /// are assigned.
    /// </summary>
    private static GameObject goScratch;
    private static Component compScratch;
    
    /// <summary>
    /// Type name to instance. A null value means a load queued by GetInstanceOfTypeFromResources is
    /// pending, or the stored component was destroyed, since Unity's equality makes destroyed
    /// components equal null.
    /// </summary>
    static Dictionary<string,Component> compIdToComponentHash = new Dictionary<string,Component>(); 
    /// <summary>
    /// Callbacks waiting for an instance of each type name, run in the order they were added.
    /// </summary>
    static Dictionary<string,List<Action<Component>>> compIdToCallbackHash = new Dictionary<string,List<Action<Component>>>(); 
	
    /// <summary>
    /// Components to move under the manager's transform on the next Update.
    /// </summary>
    static List<Component> delayedParentingList = new List<Component>(); 
    /// <summary>
    /// Type names whose Resources load starts as a coroutine on the next Update.
    /// </summary>
    static List<string> delayedIdsToCoroutineLoad = new List<string>(); 
	
    /// <summary>
    /// Per type name, whether the loaded prefab is parented under the manager; read when the load
    /// succeeds.
    /// </summary>
    static Dictionary<string,bool> delayedParentToInstantiatorRootList = new Dictionary<string, bool>();
	
    private int len;
    private int i;
	
	
    /// <summary>
    /// Reused by GetLoadPaths, so every call returns this same array with its contents replaced.
    /// </summary>
    private string[] paths = new string[4];
    
    /// <summary>
    /// When true, callbacks run once and are dropped; when false they stay and run again on each
    /// later creation, load or registration of the same type.
    /// </summary>
    public static bool deleteCallbacksAfterUse = true;
    
    public static void RegisterInstance(string typeId,Component comp)
    {
        RegisterInstance(typeId,comp,true,false);
    }
	
    public static void RegisterInstance(string typeId,Component comp,bool destroyDuplicates,bool parentToInstantiatorRoot)
    {
        // A live instance always wins: the newcomer is not stored, and with destroyDuplicates its
        // whole GameObject is destroyed.
        if (compIdToComponentHash.ContainsKey(typeId) && compIdToComponentHash[typeId] != null)
        {
            Debug.LogWarning("InstantiatorManager: Tried to Register Instance of " + typeId + " , but instance is already registered !");
            if (destroyDuplicates)
            {
                Debug.LogWarning("InstantiatorManager: Deleting duplicate of " + typeId + " !");
                GameObject.Destroy(comp.gameObject);
            }
		}
		else
		{
            // Reached for a new name, a pending placeholder or a destroyed entry; each case ends
            // with comp stored.
            if (compIdToComponentHash.ContainsKey(typeId))
            {
                compIdToComponentHash[typeId] = comp;
            }
			else 
			{
				compIdToComponentHash.Add(typeId,comp);
			}
			
            if (parentToInstantiatorRoot)
			{
                delayedParentingList.Add(comp);
			}
			
            if (compIdToCallbackHash.ContainsKey(typeId) && compIdToCallbackHash[typeId] != null)
            {
                // The count is taken before the loop, so callbacks added while these run are not
                // called in this pass.
                int len = compIdToCallbackHash[typeId].Count;
				
                for (int i = 0; i < len; i++) 
                {
                    compIdToCallbackHash[typeId][i](comp);
                }
				
                if (deleteCallbacksAfterUse)
                {
                    compIdToCallbackHash[typeId].Clear();
                    compIdToCallbackHash.Remove(typeId);
                }
            }
        }
    }
	
    /// <summary>
    /// Returns the live instance or null. With creation asked for and no key, a null placeholder is
    /// stored and the load is queued; the placeholder keeps the key, so repeat calls only add
    /// callbacks and each name is queued once. A destroyed entry also keeps its key and is not
    /// reloaded here.
    /// </summary>
    public static Component GetInstanceOfTypeFromResources(string typeId,bool createIfDoesntExist,Action<Component> callback, bool parentToInstantiatorRoot)
    { 
        if (compIdToComponentHash.ContainsKey(typeId) && compIdToComponentHash[typeId] != null)
        {
            return compIdToComponentHash[typeId];
        }
        
        if (!compIdToComponentHash.ContainsKey(typeId) && createIfDoesntExist)
        {   
            compIdToComponentHash.Add(typeId,null);
            
            if (!compIdToCallbackHash.ContainsKey(typeId) || compIdToCallbackHash[typeId] == null)
            {
                compIdToCallbackHash[typeId] = new List<Action<Component>>();
            }
            if (callback != null)
			{
                compIdToCallbackHash[typeId].Add(callback);
			}
			
            delayedParentToInstantiatorRootList.Add(typeId,parentToInstantiatorRoot);
            delayedIdsToCoroutineLoad.Add(typeId);
        }
        else if (callback != null)
        {
            
            if (!compIdToCallbackHash.ContainsKey(typeId))
            {
                compIdToCallbackHash.Add(typeId,new List<Action<Component>>());
                compIdToCallbackHash[typeId].Add(callback);
            }
			else
			{
                compIdToCallbackHash[typeId].Add(callback);
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Tries the paths from GetLoadPaths in order and uses the first asset found; "Prefabs/Foo" is
    /// tried only when "Foo" and the "Foo_" path both return nothing. The added component is not
    /// written into the registry, which keeps its placeholder unless RegisterInstance runs for the
    /// type.
    /// </summary>
    IEnumerator DoAttemptAsynchLoadFromPaths(string typeId)
    {        
        int i = 0;
		
        string[] paths = GetLoadPaths(typeId);
		
        do
        {
            ResourceRequest request = Resources.LoadAsync(paths[i]);
            yield return request.isDone;
            
            if (request.asset != null)
            {
                goScratch = GameObject.Instantiate(request.asset) as GameObject;
                compScratch = goScratch.AddComponent(typeId);
                goScratch.name = goScratch.name + "(InstantiatorManager Loaded)";
                
                if (delayedParentToInstantiatorRootList[typeId])
                {
                    delayedParentingList.Add(compScratch);
                }
                
                // A loaded component that registers itself on awake has already fired and removed
                // the callbacks.
                int len = compIdToCallbackHash.ContainsKey(typeId) ? compIdToCallbackHash[typeId].Count : 0;
				
                i = 0;
                while (i < len)
                {
                    compIdToCallbackHash[typeId][i](compScratch);
                    i++;
                }
				
                if (deleteCallbacksAfterUse && compIdToCallbackHash.ContainsKey(typeId))
                {
                    compIdToCallbackHash[typeId].Clear();
                    compIdToCallbackHash.Remove(typeId);
                }
				
                break;
            }
			
            i++;
            
            // After the fourth miss the load gives up with a warning, and the queued callbacks
            // stay unrun.
            if(i == paths.Length)
            {
                Debug.LogWarning("InstantiatorManager: Could not find resource: " + typeId + " from paths given!");
                break;
            }
			
        }while( true ); 
    }
    
    /// <summary>
    /// Gets the Instance of Type, if it's registered, simply return it.
    /// If not and createIfDoesntExist is true, creates a new GameObject holding the component of the typeId.
    /// Remember: Objects are registered upon awaking of the component, therefore prefab version type ID and instance version typeId should be equal
    /// 
    /// </summary>
    /// <returns>
    /// The instance object.
    /// </returns>
    /// <param name='typeId'>
    /// Type identifier.
    /// </param>
    /// <param name='createIfDoesntExist'>
    /// Create if doesnt exist.
    /// </param>
    /// <param name='callback'>
    /// Callback.
    /// </param>
    public static Component GetInstanceOfType(string typeId,bool createIfDoesntExist,Action<Component> callback)
    {
        return GetInstanceOfType(typeId,createIfDoesntExist,callback,true);
    }
    
    public static Component GetInstanceOfType(string typeId,bool createIfDoesntExist,Action<Component> callback,bool parentToInstantiatorRoot)
    {
        
        if (compIdToComponentHash.ContainsKey(typeId) && compIdToComponentHash[typeId] != null)
        {
            return compIdToComponentHash[typeId];
        }
        
        // Both sides reduce to createIfDoesntExist, since a live entry has already returned; a
        // destroyed entry or a pending placeholder is replaced by a fresh object right away.
        if ((createIfDoesntExist && !compIdToComponentHash.ContainsKey(typeId)) || (createIfDoesntExist && compIdToComponentHash.ContainsKey(typeId) && compIdToComponentHash[typeId] == null))
        {   	
            // An empty GameObject named after the type gets the component added by its type name.
            goScratch = new GameObject(typeId + "(InstantiatorManager Createad)");
            compScratch = goScratch.AddComponent(typeId);
            
            if (compIdToComponentHash.ContainsKey(typeId))
            {
                compIdToComponentHash[typeId] = compScratch;
			}
			else
			{
				compIdToComponentHash.Add(typeId,compScratch);
			}
			
            if (parentToInstantiatorRoot)
			{
                delayedParentingList.Add(compScratch);
			}
			
            if (compIdToCallbackHash.ContainsKey(typeId) && compIdToCallbackHash[typeId] != null)
            {
                int len = compIdToCallbackHash[typeId].Count;
				
                for (int i = 0; i < len; i++) 
                {
                    compIdToCallbackHash[typeId][i](compScratch);
                }
				
                if (deleteCallbacksAfterUse)
                {
                    compIdToCallbackHash[typeId].Clear();
                    compIdToCallbackHash.Remove(typeId);
                }
            }
			
            return compScratch;
        }
        else if (callback != null)
        {
            
            // Without creation the callback waits until the type is created, loaded or registered.
            if (!compIdToCallbackHash.ContainsKey(typeId))
            {
                compIdToCallbackHash.Add(typeId,new List<Action<Component>>());
                compIdToCallbackHash[typeId].Add(callback);
            }
			else
			{
                compIdToCallbackHash[typeId].Add(callback);
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// Example: typeId "Foo" with game path name "X" gives "Foo", "Foo_X", "Prefabs/Foo" and
    /// "Prefabs/FooX".
    /// </summary>
    private string[] GetLoadPaths(string typeId)
    {
        paths[0] = typeId;
        paths[1] = typeId + "_" + App.Config.gamePathName;
        paths[2] = "Prefabs/" + typeId;
        paths[3] = "Prefabs/" + typeId + App.Config.gamePathName;
        
        return paths;
    }
    
    void Update()
    {
        // Walks the queue from its end so removing each started id does not shift those still to
        // visit; len holds the last index here.
        len = delayedIdsToCoroutineLoad.Count - 1;
		
        if (len >= 0)
        {
            for (int i = len; i >= 0; i--)
            {
                StartCoroutine(DoAttemptAsynchLoadFromPaths(delayedIdsToCoroutineLoad[i]));
                delayedIdsToCoroutineLoad.Remove(delayedIdsToCoroutineLoad[i]);
            }
        }
		
        len = delayedParentingList.Count;
        if  (len > 0)
        {
            i = len -  1;
            while (i >= 0) 
            {
                // A component destroyed before this Update shows as null and is dropped with a
                // warning.
                if (delayedParentingList[i] == null)
                {
                    delayedParentingList.RemoveAt(i);
                    Debug.LogWarning("InstantiatorManager: component was deleted before GameObject could be parented!");
                    i--;
                    continue; 
                }
				
                // Resets local position, rotation and scale so the object sits at the manager's
                // origin.
                delayedParentingList[i].transform.parent = transform;
                delayedParentingList[i].transform.localPosition = Vector3.zero;
                delayedParentingList[i].transform.localRotation = Quaternion.identity;
                delayedParentingList[i].transform.localScale = Vector3.one;
                
                delayedParentingList.Remove(delayedParentingList[i]);
                
                i--;
            }
        }
    }
    
    /// <summary>
    /// Has no effect once the callback has fired and been dropped.
    /// </summary>
    public static void RemoveCallback(string typeId,Action<Component> callback)
    {
        if (compIdToCallbackHash.ContainsKey(typeId) && compIdToCallbackHash[typeId] != null)
        {
            compIdToCallbackHash[typeId].Remove(callback);
        }
    }
}
