/*
 * A tab button for one store currency. It joins a radio group with its sibling checkboxes, shows
 * that currency's sprite, and toggles both its checkbox and a separately assigned content root.
 */
using UnityEngine;

[RequireComponent(typeof(UICheckbox))]
public class StoreTabButton : MonoBehaviour
{
    public StoreItemButton preferedPackage;
    public StoreItemButton[] storeItems;

    public Consumable tabCurrency;

    [SerializeField] private VariableGameBasedSprite sprite;

    public void Awake()
    {
        checkbox = GetComponent<UICheckbox>();
        // Using the parent as the radio root makes sibling tab checkboxes exclusive of each other.
        checkbox.radioButtonRoot = transform.parent;
    }

    public void SetSprite(Consumable consumable)
    {
        tabCurrency = consumable;
        // Consumables with no case below keep the credits sprite.
        VariableGameBasedSprite.VariableSpriteType value = VariableGameBasedSprite.VariableSpriteType.credits;
        switch (tabCurrency)
        {
            case Consumable.credits:
                value = VariableGameBasedSprite.VariableSpriteType.credits;
                break;

            case Consumable.keys:
                value = VariableGameBasedSprite.VariableSpriteType.keys;
                break;

            case Consumable.powerups:
                value = VariableGameBasedSprite.VariableSpriteType.powerups;
                break;

            case Consumable.eggs:
                value = VariableGameBasedSprite.VariableSpriteType.eggs;
                break;
        }
        sprite.ChangeSprite(value, 1);
    }

    private Transform tab;
    private UICheckbox checkbox;
    public void SetTabContents(Transform tabRoot)
    {
        tab = tabRoot;
    }

    public void ActivateTab(bool state)
    {
        // Needs Awake to have set checkbox and SetTabContents to have set tab; otherwise this
        // throws a NullReferenceException.
        checkbox.isChecked = state;
        NGUITools.SetActive(tab.gameObject, state);
    }
}
