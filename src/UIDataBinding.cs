using UnityEngine;

/// <summary>
/// A simple enumeration of the general attributes (such as versions, according emails) that will be bound to the UI when the prefab 
/// loads.
/// </summary>
public class UIDataBinding
{
	/// <summary>
	/// Binds a given UI data type to its real value, determined at run-time mostly from app data
	/// </summary>
	/// <returns>The bound value, or "No Data" for an unknown data type.</returns>
	public static string BindData(DefaultDataType type)
	{
        string binded = "";

		switch (type)
		{
            case DefaultDataType.SUPPORT_ID:
                binded = App.Player.support;
                break;
            case DefaultDataType.VERSION:
                binded = DeviceIdPlugin.GetClientVersion();
                break;
            case DefaultDataType.EMAIL:
                // The support email chosen depends on the player's actual total purchase, in whole
                // units.
                binded = App.Config.GetSupportEmail((int)App.Player.ActualTotalPurchase);
                break;
            case DefaultDataType.CLUB_BONUS_CREDITS:
                binded = ClubManager.ClubPointsEarned_CollectBonus.ToString();
                break;
			case DefaultDataType.CLUB_LEVELUP:
				binded = ClubManager.ClubPointsEarned_LevelUp.ToString();
				break;
			case DefaultDataType.CLUB_BIGWIN:
				binded = ClubManager.ClubPointsEarned_BigWin.ToString();
				break;
            default:
                // Unknown types show "No Data" instead of an empty string.
                binded = "No Data";
                break;
        }

        return binded;
	}
}
