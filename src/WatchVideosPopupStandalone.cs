public class WatchVideosPopupStandalone : MonoSingleton<WatchVideosPopupStandalone>
{
    /// <summary>
    /// Hides itself every time it is enabled, so this popup is never left visible after activation.
    /// </summary>
    private void OnEnable()
    {
        // Always hide immediately (not tweening back)
        NGUITools.SetActive(gameObject, false);
    }
}
