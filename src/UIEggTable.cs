/*
 * Keeps a scrolling grid of UIEgg views in step with the player's Properties.Eggs, a map from egg
 * id to hatch time. OnEnable runs Refresh, which creates or destroys views until the list size
 * matches that map and then gives each view its id and time. OnEnable then runs
 * RenderEggAmountLabel and CheckEggs for the count text and scrolling. Eggs call back into
 * RenderEggAmountLabel after cracking, and OnDisable resets every view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;


public class UIEggTable : MonoBehaviour
{
    public UIDraggablePanel dragPanel;
    private bool dragPanelHasBeenOffset;
    public UILabel eggCountLabel;
    public UISprite noEggsArrow;
    public UILabel creditsLabel;
    public GameObject scrollbarSlider;
    public GameObject scrollbar;
    public GameObject eggPrefab;
    public UICenterOnChild centerOnChild;
    public UIGrid eggGrid;
    /// <summary>
    /// Defaults in Awake to this object's own UIEggTable; it is the table passed to each egg in
    /// Setup.
    /// </summary>
    public UIEggTable eggTable;
    public int serverAmount = 4;
    private int helpClicked;
    private Player player;
    private List<UIEgg> eggList = new List<UIEgg>(0);

    public Player Player { get { return player; } }  // Readonly now

    void Awake()
    {
        helpClicked = 0;

        if (eggTable == null)
        {
            eggTable = this.transform.GetComponent<UIEggTable>();
        }

        // sorted is set only when the grid is found here, not when one was assigned in the
        // inspector.
        if (eggGrid == null)
        {
            eggGrid = this.transform.GetComponent<UIGrid>();
            eggGrid.sorted = true;
        }
    }

    void Reposition()
    {
        eggGrid.Reposition(false);
    }

    public void CheckEggs()
    {
        int crackEggs = 0;
        int fullEggs = 0;

        // An egg counts at most once: CheckExpiration makes the full and cracked visuals
        // exclusive, and claimed eggs show neither.
        foreach (UIEgg currentEgg in eggList)
        {
            if (currentEgg.crackEgg.activeSelf)
            {
                crackEggs++;
            }
            if (currentEgg.fullEgg.activeSelf)
            {
                fullEggs++;
            }
        }

        // Fewer than 7 shown eggs zero the drag scale, move the panel to x -30 and hide the
        // scrollbar; 7 or more allow dragging along x only.
        if (fullEggs + crackEggs < 7)
        {
            dragPanel.scale = new Vector3(0f, 0f, 0f);
            dragPanel.transform.localPosition = new Vector3(-30f, 0f, 0f);
            scrollbar.SetActive(false);
            scrollbarSlider.SetActive(false);
        }
        else
        {

            dragPanel.scale = new Vector3(1f, 0f, 0f);
            scrollbar.SetActive(true);
            scrollbarSlider.SetActive(true);
        }

        this.Invoke("Reposition", 0.25f);
    }


    void OnEnable()
    {
        Debug.Log(eggList.Count);
        Debug.Log(this.transform.childCount);
        Debug.Log(serverAmount);

        Refresh();
        RenderEggAmountLabel();
        CheckEggs();
    }

    public void ExitTracker()
    {
    }

    public void helpTracker()
    {
        Dictionary<string, System.Object> eventParams = new Dictionary<string, System.Object>();

        eventParams.Add("HelpClicked", null);
        eventParams.Add("TotalEggs", eggList.Count);
    }

    public void getMoreTracker()
    {
        Dictionary<string, System.Object> eventParams = new Dictionary<string, System.Object>();

        eventParams.Add("EggCoopGetMore", null);
        eventParams.Add("TotalEggs", eggList.Count);
    }
    void OnDisable()
    {
        ResetEggs();
    }

    /// <summary>
    /// Adds an egg to the player's data and rebuilds the views; Refresh creates the missing view.
    /// </summary>
    void GiveEgg()
    {
        Debug.Log("give egg");

        // give player a new egg
        player.Properties.AddEgg();

        // Re-render egg status
        ResetEggs();

        Refresh();

        Reposition();
    }

    void CreateEggs(int count)
    {
        Debug.Log("Creating " + count + " coupons");

        for (int i = 0; i < count; i++)
        {
            GameObject eggObj = NGUITools.AddChild(this.gameObject, eggPrefab);
            UIEgg eggScript = eggObj.GetComponent<UIEgg>();

            // Each view is created hidden; Refresh activates views only as it assigns them an egg.
            eggObj.transform.localScale = new Vector3(0.68f, 0.68f, 1f);

            eggList.Add(eggScript);

            eggObj.SetActive(false);
        }

        Refresh();
    }

    public void Refresh()
    {

        player = App.Player;

        Dictionary<int, DateTime>.Enumerator allEggs = player.Properties.Eggs.GetEnumerator();

        // Get server updated amount
        serverAmount = player.Properties.Eggs.Count;

        if (eggList.Count > 0)
        {
            // Adjust the amount if not the same
            if (eggList.Count < serverAmount)
            {
                // CreateEggs and CleanItems both call Refresh again, which then finds matching
                // counts and runs the assignment pass; returning here keeps this call from running
                // it a second time.
                int toBeCreated = serverAmount - eggList.Count;

                CreateEggs(toBeCreated);

                return;
            }
            else if (eggList.Count > serverAmount)
            {
                int toBeDeleted = eggList.Count - serverAmount;

                CleanItems(toBeDeleted);

                return;
            }

            int pointer = 0;
            // Views receive eggs in the dictionary's enumeration order, so a view's id can change
            // after eggs are added or removed.
            while (allEggs.MoveNext())
            {
                int eggId = allEggs.Current.Key;
                DateTime expDate = allEggs.Current.Value;

                eggList[pointer].Setup(eggTable, eggId, expDate);
                eggList[pointer].gameObject.SetActive(true);

                pointer++;
            }

            // The -0.33 drag offset is applied once per component; later refreshes only reset the
            // panel position.
            if (!dragPanelHasBeenOffset)
            {
				dragPanel.SetDragAmount(-0.33f, 0, true);
				dragPanelHasBeenOffset = true;

            }
            dragPanel.ResetPosition();

            RenderEggAmountLabel();
        }
        else if (eggList.Count != serverAmount)
        {
            // An empty list with eggs on record creates all views at once, e.g. 3 stored eggs
            // create 3 views, and Refresh then assigns them.
            CreateEggs(serverAmount);
        }
        else
        {
            eggCountLabel.text = Localization.Localize("no_eggs");
            NGUITools.SetActive(noEggsArrow.gameObject, true);
            return;
        }
    }

    public void renderCredits(string credits)
    {
        creditsLabel.text = credits;
    }

    public void RenderEggAmountLabel()
    {
        int crackEggs = 0;
        int fullEggs = 0;
        foreach (UIEgg currentEgg in eggList)
        {
            if (currentEgg.crackEgg.activeSelf)
            {
                crackEggs++;
            }
            if (currentEgg.fullEgg.activeSelf)
            {
                fullEggs++;
            }
        }
        if (fullEggs + crackEggs > 0)
        {
            // Example: 2 cracked and 3 full eggs pass "2" and "5" into the eggs_ready format.
            eggCountLabel.text = string.Format(Localization.Localize("eggs_ready"), crackEggs.ToString(), (fullEggs + crackEggs).ToString());
            NGUITools.SetActive(noEggsArrow.gameObject, false);
            scrollbarSlider.SetActive(true);
            
        }
        else
        {
            eggCountLabel.text = Localization.Localize("no_eggs");
            NGUITools.SetActive(noEggsArrow.gameObject, true);
            scrollbarSlider.SetActive(false);

            Debug.Log("false");
        }
    }

    public void ResetEggs()
    {
        if (eggList.Count > 0)
        {
            for (int i = 0; i < eggList.Count; i++)
            {
                eggList[i].Reset();
            }
        }
    }
    
    /// <summary>
    /// Removes views from the front of the list, then refreshes, which reassigns the remaining
    /// views from the start of the egg map.
    /// </summary>
    public void CleanItems(int count)
    {
        for (int i = 0; i < count; i++)
        {
            UIEgg egg = eggList[0];

            eggList.Remove(egg);

            NGUITools.Destroy(egg.gameObject);
        }

        Refresh();
    }

    public void DestroyImmediate(GameObject egg)
    {
        UIEgg eggComp = egg.GetComponent<UIEgg>();

        eggList.Remove(eggComp);

        egg.SetActive(false);
        NGUITools.Destroy(egg);

        this.StartCoroutine(YieldReposition());
    }

    public IEnumerator DestroyEgg(GameObject egg)
    {
        Debug.Log("Removing egg...");

        UIEgg uiEgg = egg.GetComponent<UIEgg>();

        // Removed from the list at once, so counts ignore it during the 3-second wait before the
        // object is destroyed.
        eggList.Remove(uiEgg);

        yield return new WaitForSeconds(3f);

        NGUITools.Destroy(egg);

        yield return StartCoroutine(YieldReposition());
    }

    /// <summary>
    /// Unlike Refresh, this reapplies the -0.33 drag offset every time, then lays out the grid and
    /// recenters on a child.
    /// </summary>
    private IEnumerator YieldReposition()
    {
        yield return new WaitForSeconds(0.25f);

        dragPanel.SetDragAmount(-0.33f, 0, true);
        dragPanel.ResetPosition();

        eggGrid.Reposition(false);

        centerOnChild.Recenter();
    }
}
