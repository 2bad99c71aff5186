/// <summary>
/// Whether a store receipt is for something bought or for something awarded.
/// </summary>
public enum ReceiptType
{
	PURCHASE,
	AWARD
}
