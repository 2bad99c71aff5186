using UnityEngine;

// Designed to be used with UIGrids
[RequireComponent(typeof(UIGrid))]
public class StoreItemGrid : MonoBehaviour
{
    public StoreItemButton buttonPrefab;
    public StoreItemButton[] buttons;
    
    UIGrid grid;

    void Awake()
    {
        grid = GetComponent<UIGrid>();
    }

    // Use this for initialization
    void Start()
    {
        // Only fills the grid when no buttons were assigned in the inspector.
        if (buttons.Length == 0)
        {
            PopulateGrid(new string[] { "slots_credits1","slots_credits2","slots_credits3","slots_credits4","slots_credits5" }, "credits");
        }
    }

    private void PopulateGrid(string[] data, string itemType)
    {
        //temp code
        Debug.LogError("Every day I'm populatin'");

        // Anything past five entries is ignored.
        int MAX_ITEMS = 5;
        for (int i = 0; i < data.Length; i++)
        {
            if (i >= MAX_ITEMS)
            {
                break;
            }
            // Spawn a button for the data in our list
            GameObject buttonObject = NGUITools.AddChild(grid.gameObject, buttonPrefab.gameObject);
            StoreItemButton button = buttonObject.GetComponent<StoreItemButton>();
        }
        // Asks UIGrid to lay out the new children.
        grid.repositionNow = true;
    }
}
