/*
 * Deactivates each GameObject in List whenever its Disable method is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableItems : MonoBehaviour
{
    public List<GameObject> List;

    private void Disable()
    {
        foreach (GameObject g in List)
        {
            g.gameObject.SetActive(false);
        }
    }
}
