using UnityEngine;

public class QuitConfirmPopup : MonoBehaviour
{
    [SerializeField]
    private UITweener tween;

    private static QuitConfirmPopup _Instance = null;

    /// <summary>
    /// Resolves lazily and looks the popup up again through the popup manager whenever the cached
    /// reference has been destroyed, so Show works after the window is rebuilt.
    /// </summary>
    private static QuitConfirmPopup Instance
    {
        get
        {
            // If someone has destroyed _Instance, search for it in the Connectionless prefab
            if (_Instance == null || _Instance.gameObject == null)
            {
                _Instance = ConnectionlessPopupManager.GetWindow<QuitConfirmPopup>();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// True plays the tween forward and enables the window; false plays the tween backwards and
    /// then closes the window.
    /// </summary>
    public static void Show(bool doShow)
    {
        if (doShow)
        {
            Instance.Enable();
        }
        else
        {
            Instance.Hide();
        }
    }

    private void Enable()
    {
        if (tween != null)
        {
            tween.Play(true);
        }
        // Enables the window through the manager after starting the tween, so the forward tween is
        // already running when it appears.
        ConnectionlessPopupManager.EnableWindow<QuitConfirmPopup>(0, true);
    }

    private void Hide()
    {
        if (tween == null)
        {
            Close();
            return;
        }
        tween.Play(false);
        Invoke("Close", tween.duration);
    }

    private void Close()
    {
        NGUITools.SetActive(gameObject, false);
    }

    private void Quit()
    {
        GameControlUI.Instance.OnQuitGamePressed();
    }
}
