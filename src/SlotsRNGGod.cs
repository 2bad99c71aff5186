using UnityEngine;
using System;


public class SlotsRNGGod {

	/// <summary>
	/// Flag values are distinct powers of two, so several can be combined in one value and tested
	/// with a bitwise AND.
	/// </summary>
	public enum EventControl
	{
		NATURAL = 0,
		DESIRE_FREESPIN = 1<<0,
		DESIRE_MINIGAME = 1<<1,
		DESIRE_HIT = 1<<2,
		DESIRE_NO_MINIGAME = 1<<3,
		DESIRE_NO_FREESPIN = 1<<4,
		DESIRE_MISS = 1<<5,
		FORCE_LOSS = 1<<6,
		GUARANTEE_EARLY_SESSION_HIT = 1<<7
	}

	private static bool ENABLED = true;

	public static System.Random rand = new System.Random();
	public static int earlySessionSpins = 0;
	public static int blazingSevensFTUX = 0;
	public static int maxFTUXLevel = 4;
	public static int ftuxSpins = 0;
	public static int recentPurchaseSpins = 0;
	public static int highBalanceFactor = 10000;
	public static float highBalanceBleedRate = 0.1f; // chance of loss while credit balance >= highBalanceFactor
	public static float powerSpinBleedRate = 0.1f; // chance of loss during power spins
	public static bool returningUserBonusWheelBoost = false;

	private static bool KNOBS_LOADED = false; // Only need to load this once

	/// <summary>
	/// Knobs are read only on the first call, so a value set later through enableRNG is not
	/// overwritten by a reload.
	/// </summary>
	private static void loadKnobs(){
		if(KNOBS_LOADED) return;
	
		ENABLED = SlotsApp.Data.getKnobs().IsRNGGodEnabled();
		highBalanceFactor = SlotsApp.Data.getKnobs().highBalanceThreshold();
		highBalanceBleedRate = SlotsApp.Data.getKnobs().highBalanceDrain();
		KNOBS_LOADED = true;
	}

	// Is RNG god enabled overall
	public static bool isMasterEnabled(){
		loadKnobs();
		return ENABLED;
	}

	// Enable RNG God on a case-by-case basis
	public static void enableRNG(bool state){
		ENABLED = state;
	}

	// Is RNG god enabled at the moment
	public static bool isEnabled(){
		return ENABLED;
	}

	/// <summary>
	/// A loss can roll only on levels with power spins and at a balance of at least
	/// highBalanceFactor. With a bleed rate of 0.1, about one such spin in ten returns true.
	/// </summary>
	public static bool highBalanceLoss(){
		if(LevelManager.CurrentLevel.hasPowerSpins == false){
			return false;
		}

		if(App.Player.credits < highBalanceFactor){
			return false;
		}

		float R = UnityEngine.Random.Range(0f, 1f);

		bool loss = R < highBalanceBleedRate;
		
		return loss;
	}

	/// <summary>
	/// Returns false whenever no power-up is active, so powerSpinBleedRate applies only during
	/// power spins.
	/// </summary>
	public static bool powerSpinLoss() {
		if (!MonoSingletonSelfGenerating<SlotsEngine>.Instance.power_up_active) {
			return false;
		}

		float R = UnityEngine.Random.Range(0f, 1f);

		bool loss = R < powerSpinBleedRate;

		return loss;
	}

	/// <summary>
	/// TimeSpan.Days counts whole days only, so a gap of 7 days and 23 hours does not qualify.
	/// </summary>
	public static void setReturningUser(TimeSpan timeSinceLastSession) {
		// 30 protected spins for those returning to the game after 8+ days
		if (timeSinceLastSession.Days >= 8) {
			returningUserBonusWheelBoost = true;
			recentPurchaseSpins = 30; 
		}	
	}
}
