/// <summary>
/// One line of a store receipt: the consumable (Key), its amount (Value), the icon scale and the
/// kind of receipt.
/// </summary>
[System.Serializable]
public class ConsumableAmountPair : pririto.storage.SerializedKeyValuePair<Consumable, decimal>
{
	public int Scale;
	public ReceiptType ReceiptType;

	/// <summary>
	/// For the serialized receipt lists (StoreReceiptQueue.queue, StoreViewUI.testStoreReceipts).
	/// </summary>
	public ConsumableAmountPair()
	{
	}

	public ConsumableAmountPair(Consumable consumable, decimal amount, int scale, ReceiptType receiptType)
	{
		Key = consumable;
		Value = amount;
		Scale = scale;
		ReceiptType = receiptType;
	}
}
