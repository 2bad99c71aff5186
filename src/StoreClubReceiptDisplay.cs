/*
 * Displays club points earned. ShowPointsGained ticks the label up after countUpDelay and hands
 * the object to StoreWindowManager, and the collect button deactivates it.
 */
using UnityEngine;

public class StoreClubReceiptDisplay:MonoBehaviour
{
    [SerializeField] private TickUpLabel clubPointsAmount;
    [SerializeField] private UIButton collectButton;
    [SerializeField] private float countUpDelay = 1.0f;

    private void Awake()
    {
        UIEventListener.Get(collectButton.gameObject).onClick += onCollectButtonClicked;
    }

    private void onCollectButtonClicked(GameObject sender)
    {
        NGUITools.SetActive(gameObject , false);
    }

    public void ShowPointsGained(int clubPoints)
    {
        // The "#,##0" format groups thousands, so 12345 shows as 12,345.
        clubPointsAmount.TickTo((decimal)clubPoints, 0m, "#,##0", countUpDelay, TickUpLabel.TickOptions.TickUpOnly);
        StoreWindowManager.Instance.Add(gameObject);
    }
}
