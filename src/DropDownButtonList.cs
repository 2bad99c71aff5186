/*
 * Stretches a drop-down background to fit the visible buttons of an NGUI table whenever the
 * component is enabled. FitBackground collects the table's active children, repositions the table
 * and waits 0.1 s. It then moves scaleNode onto the last active button and derives the
 * background's y scale from that position. optionalBackground then copies the background's scale.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DropDownButtonList : MonoBehaviour
{
    public GameObject background;
    public GameObject optionalBackground;
    public UITable table;
    public GameObject scaleNode;
    public float yOffset = 20;
    /// <summary>
    /// Scratch list shared by the collider search: GetColliderInButton clears it, then
    /// GetColliderRecursively fills it.
    /// </summary>
    List<Collider> colliders = new List<Collider>();

    List<GameObject> activeButtons = new List<GameObject>();

    void OnEnable()
    {
        StartCoroutine(FitBackground());
    }

    /// <summary>
    /// Keeps only children that are activeSelf, in sibling order, so the last entry is the lowest
    /// visible button.
    /// </summary>
    void InitializedList()
    {
        activeButtons.Clear();
        int tableChildren = table.transform.childCount;
        if (tableChildren > 0)
        {
            for (int i = 0; i < tableChildren; i++)
            {
                GameObject child = table.transform.GetChild(i).gameObject;

                if (child.activeSelf == true)
                {
                    activeButtons.Add(child);
                }
                else
                {
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// The search is depth-first from t itself, so a collider on the button root is chosen over any
    /// on its children; returns null when none is found.
    /// </summary>
    Collider GetColliderInButton(Transform t)
    {
        colliders.Clear();
        GetColliderRecursively(t);
        Collider collider = null;

        if (colliders.Count > 0)
        {
            UnityEngine.Debug.Log("Found " + colliders.Count + " collider(s) in hierarchy of " + t.name);
            collider = colliders[0];
        }
        else
        {
            UnityEngine.Debug.Log("No colliders were found in hierarchy of " + t.name);
        }

        return collider;
    }

    void GetColliderRecursively(Transform t)
    {
        Collider c = t.GetComponent<Collider>();

        if (c != null)
        {
            colliders.Add(c);
        }

        if (t.childCount > 0) {
            foreach (Transform child in t)
            {
                GetColliderRecursively(child);
            }
        }
    }

    // This is necessary because the scale of a widget does not take effect until next Update
    public IEnumerator FitBackground()
    {
        UnityEngine.Debug.LogWarning("FITBACKGROUND!!!!!!!!!!!");

        InitializedList();

        table.Reposition();

        yield return new WaitForSeconds(0.1f);

        if (background != null && scaleNode != null && activeButtons.Count > 0)
        {
            UnityEngine.Debug.LogWarning(activeButtons[activeButtons.Count - 1].name);
            // Example: a scaleNode local y of -120, a yOffset of 20 and a 40-unit collider under a
            // root scaled 1 give a y scale of 180.
            scaleNode.transform.position = activeButtons[activeButtons.Count - 1].transform.position;

            // add offset and the collider of the button at the end
            float trueOffset = yOffset + GetColliderInButton(activeButtons[activeButtons.Count - 1].transform).bounds.size.y / transform.root.localScale.y;
            // Cap it off to the container so it looks like our button
            background.transform.localScale = new Vector3(background.transform.localScale.x, Mathf.Abs(scaleNode.transform.localPosition.y) + trueOffset, background.transform.localScale.z);
        }

        if (optionalBackground != null && background != null)
        {
            optionalBackground.transform.localScale = background.transform.localScale;
        }
    }
}
