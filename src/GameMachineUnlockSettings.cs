/// <summary>
/// How the new-machine window of a game shows the machine: from the logos atlas (useSprites) or
/// from a downloaded picture.
/// </summary>
[System.Serializable]
public class GameMachineUnlockSettings
{
	public SlotsApp.GameNames gameName;
	public bool useSprites;
}
