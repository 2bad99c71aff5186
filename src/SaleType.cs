/// <summary>
/// The personal sales. The numbers matter: SalesHandler casts them and steps through them by range
/// (first-time 1-3, buyer 4-8, same-purchase buyer 9-14, different-purchase buyer 15-19, VIP 20);
/// 21 and above are the timed sales (limited-time offers).
/// </summary>
public enum SaleType
{
	First_Time_Sale1 = 1,
	First_Time_Sale2 = 2,
	First_Time_Sale3 = 3,
	Buyer_Sale1 = 4,
	Buyer_Sale2 = 5,
	Buyer_Sale3 = 6,
	Buyer_Sale4 = 7,
	Buyer_Sale5 = 8,
	Buyer_Same_Sale1 = 9,
	Buyer_Same_Sale2 = 10,
	Buyer_Same_Sale3 = 11,
	Buyer_Same_Sale4 = 12,
	Buyer_Same_Sale5 = 13,
	Buyer_Same_Sale6 = 14,
	Buyer_Different_Sale1 = 15,
	Buyer_Different_Sale2 = 16,
	Buyer_Different_Sale3 = 17,
	Buyer_Different_Sale4 = 18,
	Buyer_Different_Sale5 = 19,
	VIP_Buyer_Sale1 = 20,
	TimedSale1_Jackpot = 21,
	TimedSale2_Tournament = 22,
	TimedSale3_DoubleUp = 23,
	TimedSale4_Respin = 24,
	TimedSale5_UnlockMachines = 25
}
