/*
 * Once data is ready, turns the server's pending awards into receipts and cashes each one out.
 * Every award id is cashed out, but awards whose kind contains "chances" get no receipt. The rest
 * become receipts through GeneratePairFromAward. The player state is then saved and a stats update
 * is posted.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AwardController : OnDataReadySubscriber
{
	protected override void DoOnDataReady()
	{
		TryRetrieveAwards();
		base.DoOnDataReady();
	}

	private void TryRetrieveAwards()
	{
		List<string> idList = new List<string>();
		List<ConsumableAmountPair> purchases = new List<ConsumableAmountPair>();
		foreach (Award award in ServerHandler.Awards)
		{
			idList.Add(award.id);
			if (award.kind != null && award.kind.Contains("chances"))
			{

			}
			else
			{
				purchases.Add(GeneratePairFromAward(award));
			}
			
		}
		StoreViewUI.Instance.ShowReceipts(purchases);

		foreach (string id in idList)
		{
					ServerHandler.Instance.CashOutAward(id);
		}

		App.Player.SaveState();
		NotificationCenter.DefaultCenter.PostNotification(this, "UpdatePlayerStats");

	}

	ConsumableAmountPair GeneratePairFromAward(Award award)
	{
		// Due to a bug in the backend code, we are receiving Awards without a kind!
		// For now, simply default newly created Awards to credits
		if (string.IsNullOrEmpty(award.kind))
		{
			award.kind = Consumable.credits.ToString();
		}

		// Enum.Parse is case-sensitive and throws when kind does not name a Consumable member.
		Consumable consumable = (Consumable) Enum.Parse(typeof(Consumable), award.kind);
		ConsumableAmountPair newpair = new ConsumableAmountPair(consumable, award.amount, 4, ReceiptType.AWARD);
		return newpair;
	}
}
