using UnityEngine;

/// <summary>
/// An extendable Singleton base class for ConnectionlessPopupsManager. SEE ClubsScene SetNameWindow.cs for an example.
/// </summary>
public class ConnectionlessPopupSingleton<T> : MonoBehaviour
    where T : MonoBehaviour
{
    /// <summary>
    /// An explicit static constructor keeps type initialization from running early.
    /// </summary>
    static ConnectionlessPopupSingleton() { }

    private static T _Instance;
    public static T Instance
    {
        get
        {
            if (null == _Instance)
            {
                // Looked up through ConnectionlessPopupManager. While the lookup returns null it
                // is retried on each access.
                _Instance = ConnectionlessPopupManager.GetWindow<T>();
            }
            return _Instance;
        }
    }
}
