/*
 * Fills a currency tab's fixed buttons with the purchases StoreController picks and hides leftover
 * slots. Refresh repeats this for the last currency.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreTabContents : MonoBehaviour
{
    public StoreItemButton[] buttons;

    Consumable tabType;
    public void Setup(string consumeableString)
    {
        // The string must match a Consumable member name exactly, or Enum.Parse throws.
        Setup((Consumable)System.Enum.Parse(typeof(Consumable), consumeableString));
    }

    public void Setup(Consumable consumable)
    {
        tabType = consumable;
        List<PurchaseModel> purchases = StoreController.Instance.GetDisplayPurchases(consumable, buttons.Length, PackagePreference.LAST_PURCHASE);
        
        if (consumable == Consumable.credits && StoreController.ShouldShowFreeItem)
        {
            // The free package replaces the last offer instead of adding one.
            purchases.RemoveAt(purchases.Count - 1);
            purchases.Add(StoreController.Instance.GetFreeNewUserPackage());
        }

        for (int i = 0; i < purchases.Count; i++)
        {
            PurchaseModel model = purchases[i];
            buttons[i].Setup(purchases[i]);
            NGUITools.SetActive(buttons[i].gameObject, true);
        }

        //HIDE BUTTONS THAT ARE EMPTY
        if (purchases.Count < buttons.Length)
        {
            for (int i = 0; i < buttons.Length; i++)
            {
                // For example, with 6 buttons and 3 purchases, buttons 2 to 4 are hidden. The last
                // button then takes purchase 2, so the final offer sits in the last slot.
                if (((i >= purchases.Count - 1) && (i != (buttons.Length - 1))))
                {
                    NGUITools.SetActive(buttons[i].gameObject, false);
                }
            }
        }

        // This throws when the purchase list is empty.
        buttons[buttons.Length - 1].Setup(purchases[purchases.Count - 1]);
    }

    public void Refresh()
    {
        this.Setup(tabType);
    }
}
