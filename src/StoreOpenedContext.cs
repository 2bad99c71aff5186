/// <summary>
/// Why the store was opened, kept by StoreClosedContextHandler until the store closes.
/// </summary>
public enum StoreOpenedContext
{
	NONE,
	OUT_OF_CREDITS
}
