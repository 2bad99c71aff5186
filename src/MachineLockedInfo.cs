/*
 * Serializable lock data for one machine; IsLocked decides from it whether the machine can be
 * launched.
 */
using UnityEngine;

[System.Serializable]
public class MachineLockedInfo
{
	public bool ComingSoon = false;
	public bool TimedRelease = false;
	public string ReleaseDate;
	public bool IsExpired = false;
	public bool LimitedRelease = false;
	public string ExpirationDate;
	public bool DownloadOnly = false;
	public bool Downloaded = false;
	public int UnlockLevel = 0;

	/// <summary>
	/// Locked if coming soon, expired, download-only and not downloaded, or above the player's
	/// level; for example, UnlockLevel 10 at player level 9 is locked. The timed and
	/// limited-release flags and both dates play no part.
	/// </summary>
	public bool IsLocked()
	{
		if (ComingSoon) return true;
		if (IsExpired) return true;
		if (DownloadOnly && !Downloaded) return true;
		if (App.Player.level < UnlockLevel)
		{
			return true;
		}
		return false;
	}

	public override string ToString ()
	{
		return string.Format("[MachineLockedInfo] ComingSoon={0}, TimedRelease={1}, ReleaseDate={2}, IsExpired={3}, LimitedRelease={4}, ExpirationDate={5}, DownloadOnly={6}, Downloaded={7}, UnlockLevel={8}", ComingSoon, TimedRelease, ReleaseDate, IsExpired, LimitedRelease, ExpirationDate, DownloadOnly, Downloaded, UnlockLevel);
	}
}
