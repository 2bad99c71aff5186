/// <summary>
/// Window queue places for ConnectionlessPopupManager.EnableWindow: a lower number shows
/// sooner; Normal is the queue's default.
/// </summary>
public static class Priority
{
	public const int Blocking = 0;
	public const int High = 64;
	public const int Normal = OtherWindowsManager.WindowAttributes.DefaultPriorityIndex;
	public const int OOCFlow = Normal + 2;
}
