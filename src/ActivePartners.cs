using UnityEngine;

// When attached to a gameObject, this component activates/deactivates its each partner game objects whenever it is active/inactive
public class ActivePartners : MonoBehaviour
{
    // With UseOppoisteStates on, it will deactivate partners when it is enabled/disabled.
    public bool useOppositeStates;

    // Enable and disable this feature.
    public bool enable = true;
    /// <summary>
    /// When false, partners keep their state when this object is disabled.
    /// </summary>
    public bool disable = true;


    public GameObject[] partners = new GameObject[0];


    void OnEnable()
    {
        if (enable)
            ActivatePartners(true);
    }


    void OnDisable()
    {
        if (disable)
            ActivatePartners(false);
    }

    void ActivatePartners(bool isActive)
    {
        if (partners.Length > 0)
        {
            for (int i = 0; i < partners.Length; i++)
            {
                if (partners[i] != null)
                {
                    // Null entries are skipped, so empty slots in the array are allowed.
                    partners[i].SetActive(useOppositeStates ? !isActive : isActive);
                }
            }
        }
    }
}
