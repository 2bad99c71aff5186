/// <summary>
/// The general values a label can be bound to with UIDataBinding.BindData.
/// </summary>
public enum DefaultDataType
{
	SUPPORT_ID,
	VERSION,
	EMAIL,
	CLUB_BONUS_CREDITS,
	CLUB_LEVELUP,
	CLUB_BIGWIN
}
