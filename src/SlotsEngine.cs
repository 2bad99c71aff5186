/*
 * Runs one slot machine through its spin cycle while keeping a bit-flag state, the selected bet
 * level and the current SlotMachine, whose queue of spin tokens decides what kind of spin comes
 * next. A normal spin starts in Spin, which buys a token if none is queued, starts the reels,
 * rolls the power-up, ruby, bible and jackpot features and applies debug overrides. ReelsStopped
 * and PostspinFinished are public entry points that this class does not call itself; the second
 * pays out, saves, runs the end-of-spin checks and, when respin or autospin is set, schedules Spin
 * again with Invoke. EventSpin and its partners repeat that cycle for an active GameEvent,
 * collecting currency changes in a dictionary that is flushed each round. The bet and line level
 * of a paid but unresolved token are kept in PlayerPrefs per machine type, so that SetMachine can
 * restore that token.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#endregion

/// <summary>
/// The SlotsEngine manages the slot - it stores vital gameplay vairables
/// </summary>
[ExecuteInEditMode]
public class SlotsEngine : MonoSingletonSelfGenerating<SlotsEngine>
{
    #region State Management

    /// <summary>
    /// Each value is its own bit, so several phases can be held at once; IDLE is the absence of
    /// every bit.
    /// </summary>
    [System.FlagsAttribute]
    public enum State
    {
        IDLE = 0,
        WINDUP = 1,
        SPINNING = 2,
        OVERLAY = 4,
        MINIGAME = 8,
        REDEEMING = 16,
        RESPIN = 32,
        AUTOSPIN = 64
    }

    /// <summary>
    /// Combined flag bits; SetMachine resets them to IDLE.
    /// </summary>
    private State state;
    /// <summary>
    /// Counts nested overlays so that OVERLAY is cleared only when the last one is removed.
    /// </summary>
    private int overlayCount = 0;

    public void SetState(State bit) { state |= bit; }

    public void ClearState(State bit) { state &= ~bit; }

    /// <summary>
    /// True when any of the given bits is set, so HasState(RESPIN | AUTOSPIN) holds if either one
    /// is.
    /// </summary>
    public bool HasState(State bit) { return (state & bit) > 0; }

    /// <summary>
    /// XOR is zero only when the state equals the argument exactly: with state AUTOSPIN,
    /// HasOnlyState(AUTOSPIN) is true, but with AUTOSPIN | SPINNING it is false.
    /// </summary>
    public bool HasOnlyState(State bit) { return (state ^ bit) == 0; }

    public bool IsIdle() { return (state == State.IDLE); }

    public void AddOverlay() { overlayCount++; SetState(State.OVERLAY); }
    
    /// <summary>
    /// Extra removals are clamped at zero, so the next AddOverlay starts counting from one again.
    /// </summary>
    public void RemoveOverlay() { 
        overlayCount--;
        if(overlayCount <= 0)
        {
            overlayCount = 0;
            ClearState(State.OVERLAY);
        }
    }

    public void ClearOverlays()
    {
        overlayCount = 0;
        ClearState(State.OVERLAY);
    }

    #endregion

    #region Machine  Management
    public SlotMachine machine { get; private set; }

    /// <summary>
    /// Swaps in a new machine and carries over any bonus tokens from the old one at its next token
    /// bet level. CancelInvoke drops a Spin already scheduled against the old machine. The bet
    /// table is recalculated before SetBetLevelFromMode reads it.
    /// </summary>
    public void SetMachine(SlotMachine.MachineType mt, decimal price = 0)
    {
        CancelInvoke();
        // Unlocked first, so that SetBetLevelFromMode below is not ignored.
        betSelectionLocked = false;

        // Read before the machine is replaced; with no previous machine, nothing carries over and
        // the level stays 1.
        int hold_over_bonus_spins = 0;
        decimal betLevel = 1;
        if (machine != null)
        {
            hold_over_bonus_spins = machine.GetTokenCount(SlotMachine.SpinType.BONUS);
            betLevel = machine.NextTokenBetLevel();
        }
        machine = SlotMachine.CreateMachine(mt);
        machinePrice = price;
        Economy.recalcPercentageBets();
        SetBetLevelFromMode();
        
        // Wipes every flag, including AUTOSPIN, so autospin does not continue onto the new
        // machine.
        state = State.IDLE;
        
        power_up_active = false;
        power_up_charge = 0;
        powerUpSpinBetTotal = 0;
        
        // A pending bonus activation takes precedence, and held-over bonus spins are then not
        // reinserted.
        if (activateBonusSpinsOnNextMachine)
        {
            Game.InitBonusSpins();
            activateBonusSpinsOnNextMachine = false;
        }
        else if (hold_over_bonus_spins > 0)
        {
            machine.InsertToken(SlotMachine.SpinType.BONUS, betLevel, hold_over_bonus_spins);
        }

        // In tournament mode no stored token is restored from PlayerPrefs.
        if (!Game.tournamentMode)
            InitTokenStorageSystem();
         
        ClearOverlays();
    }

    /// <summary>
    /// CancelInvoke removes the pending Spin that PostspinFinished schedules by name, so autospin
    /// stops after the current spin.
    /// </summary>
    public void CancelAutoAndPending()
    {
        ClearState(State.AUTOSPIN);
        CancelInvoke();
    }

    #endregion
    #region BetLevel Management

    /// <summary>
    /// Does nothing while selection is locked; the UI labels are refreshed only when their
    /// singletons exist.
    /// </summary>
    public void SetBetLevel(decimal lev)
    {
        if (betSelectionLocked)
            return;

        betLevelSelection = lev;

        if (TotalBetLabel.Instance != null)
            TotalBetLabel.Instance.UpdateTotalBet();

        if (BetPopupList.Instance != null)
            BetPopupList.Instance.SetText();

        if (LinesButton.Instance != null)
            LinesButton.Instance.UpdateLinesLabel();
    }
    public void SetMaxBetLevel()
    {
        // Takes the last entry of the bet table as the maximum.
        SetBetLevel(Economy.getBet(Economy.getBetCount() - 1));
    }
    /// <summary>
    /// Walks the bet table from the last index down until the play price fits the player's credits.
    /// It returns false, leaving the bet unchanged, when locked or when even index 0 is too
    /// expensive. With bets 10, 20, 50, prices equal to bets and 30 credits, it tries 50 and then
    /// picks 20.
    /// </summary>
    public bool SetHighestAffordableBet()
    {
        if (betSelectionLocked)
            return false;

        Economy.recalcPercentageBets();

        int count = Economy.getBetCount() - 1;

        while (machine.PlayPriceForBetLevel(Economy.getBet(count)) > App.Player.credits)
        {
            count--;
            if(count < 0)
            {
                return false;
            }
        }
        SetBetLevel(Economy.getBet(count));
        return true;
    }
    /// <summary>
    /// The doubled value is capped at the last table entry but need not be in the table: 30 with a
    /// top bet of 100 becomes 60.
    /// </summary>
    public void DoubleBetLevel()
    {
        SetBetLevel(System.Math.Min(
            betLevelSelection * 2, 
            Economy.getBet(Economy.getBetCount() - 1)));
    }
    /// <summary>
    /// Picks the first table entry above the current bet and wraps to the first entry when there is
    /// none. With bets 10, 20, 50, a bet of 15 becomes 20 and a bet of 50 becomes 10.
    /// </summary>
    public void IncrementBet()
    {
        for (int i = 0; i < Economy.getBetCount(); i ++ )
            if(Economy.getBet(i) > betLevelSelection)
            {
                SetBetLevel(Economy.getBet(i));
                return;
            }
        SetBetLevel(Economy.getBet(0));
    }

    /// <summary>
    /// Picks the highest entry below the current bet and wraps to the last entry when none is
    /// lower: with bets 10, 20, 50, a bet of 10 becomes 50.
    /// </summary>
    public void DecrementBet()
    {
        for (int i = Economy.getBetCount() - 1; i >= 0; i--)
            if (Economy.getBet(i) < betLevelSelection)
            {
                SetBetLevel(Economy.getBet(i));
                return;
            }
        SetBetLevel(Economy.getBet(Economy.getBetCount() - 1));
    }

    public void SetBetLevelFromMode() // Uses CurrencyMode.getCreditBetMode() to pick between allowed bet configurations
    {
        decimal target = CurrencyMode.getCreditBetMode();
        decimal v = target;

        // With an empty bet table the bet is left unchanged.
        if (Economy.getBetCount() < 1)
        {
            return;
        }

        // The cap matters only when no entry reaches the target: with fixed bets 10, 20, 50 and a
        // target of 80, v ends at 50. With percentage bets, v stays at 80.
        if (!Economy.usingPercentageBets)
        {
            v = System.Math.Min(v, Economy.getBet(Economy.getBetCount() - 1));
        }
        // Walking from the top down, v ends as the smallest bet at or above the target when the
        // table is ascending. For bets 10,20,50 and target 20, v is 20.
        for (int i = Economy.getBetCount() - 1; i >= 0; i--)
        {
            if (Economy.getBet(i) >= target)
            {
                v = Economy.getBet(i);
            }
        }

        SetBetLevel(v);
    }

    /// <summary>
    /// While locked, SetBetLevel and SetHighestAffordableBet do nothing; SetMachine and init clear
    /// the lock.
    /// </summary>
    public void LockBetSelection() { betSelectionLocked = true; }
    public void UnlockBetSelection() { betSelectionLocked = false; }

    #endregion

    /// <summary>
    /// Bet used for every new normal token; it is also written to PlayerPrefs, sent to CurrencyMode
    /// and used as the divisor of the ruby award.
    /// </summary>
    public decimal betLevelSelection { get; private set; }

    public bool betSelectionLocked { get; private set; }

    /// <summary>
    /// Read and reset by the next SetMachine.
    /// </summary>
    public bool activateBonusSpinsOnNextMachine = false;

    public decimal machinePrice = 0;


    public int earlySessionSpins = 15;

    #region Unity Consiturency
    //==============================================================
    public void Awake()
    {
        // With ExecuteInEditMode, this also runs in the editor.
        init();

        DontDestroyOnLoad(gameObject);
    }
    #endregion

    /// <summary>
    /// Builds a default machine only when none exists. The zero check gives a bet of 1 when
    /// SetBetLevelFromMode left it unset, for example with an empty bet table.
    /// </summary>
    public void init()
    {
        betSelectionLocked = false;

        if(machine == null)
        {
            SetMachine(SlotMachine.MachineType.ReelsOne, 1);
        }

        if (betLevelSelection == 0)
        {
            betLevelSelection = 1;
        }
    }

    #region Bonus Spins Proxy for the current machine slotmachine the current instance holds the toke record
    /// <summary>
    /// Queues bonus tokens on the current machine; it defaults to five spins at bet level 0.
    /// </summary>
    public void ActivateBonusSpins(int count = 5, decimal betLevel = 0)
    {
        machine.InsertToken(SlotMachine.SpinType.BONUS, betLevel, count);
    }
    #endregion


    #region Using the Machine

    #region Spinning
    /// <summary>
    /// Accepted only from a fully idle state or from autospin alone, so a press during AUTOSPIN |
    /// SPINNING is ignored.
    /// </summary>
    public void PlayerPressSpinButton()
    {
        if (IsIdle() || HasOnlyState(State.AUTOSPIN))
            Spin();
    }

    /// <summary>
    /// Turning autospin on starts a spin at once. Turning it off only clears the flag: the current
    /// spin finishes, and PostspinFinished then schedules no further spin.
    /// </summary>
    public void PlayerToggleAutospinButton(bool on = true)
    {
        if (on)
        {
            SetState(State.AUTOSPIN);
            Spin();
        }
        else
        {
            ClearState(State.AUTOSPIN);
        }
    }

    void Spin()
    {
        // While an overlay is up during respin or autospin, Spin retries every second; the check
        // below returns this call because OVERLAY is set.
        if (HasState(State.OVERLAY) && HasState(State.RESPIN | State.AUTOSPIN))
            Invoke("Spin", 1.0f);

        // Any bit other than AUTOSPIN or RESPIN, such as SPINNING, REDEEMING or OVERLAY, blocks
        // the spin.
        if ((state & ~(State.AUTOSPIN | State.RESPIN)) > 0)     // This might be the AUTOSPIN call. Just exit
            return;
        
        // Queued free, re-, bonus or tournament tokens are used first; a paid token is bought only
        // when the queue is empty.
        if (machine.NextToken() == SlotMachine.SpinType.NONE)       // No token left - pay for a new one
            PayForToken();

        // Either the deduction not issued or something went absolutely wrong
        if (machine.NextToken() == SlotMachine.SpinType.NONE)
            return;

        // SPINNING blocks further Spin calls until PostspinFinished clears it.
        SetState(State.SPINNING);

        RunOnSpinMiscellany();

        // Runs before the feature rolls and debug overrides below, which place their symbols on
        // the machine afterwards.
        machine.RunMachineReelsSpinning();
        
        if (debugForceFixed)
            machine.DebugSetFixedSlotResults(debugFixedResults);

        RunPowerupSystem();
        RunRubySystem();
        RunBibleJackpotSystem();
        RunJackpotSystem();

        SetDebugOverrides();
        
        NotificationCenter.DefaultCenter.PostNotification(this, "OnSlotsEngine_SpinStarted");
    }

    /// <summary>
    /// Per instance; once cleared, the first-time event is not sent again while this instance
    /// lives.
    /// </summary>
    private bool firstSpinEver = true;

    /// <summary>
    /// Counts the play and sends spin-type, orientation and first-time tracking events for the spin
    /// being started.
    /// </summary>
    void RunOnSpinMiscellany()
    {
        App.Player.LifetimePlays++;

        #region Tracking
        if (machine.spinType == SlotMachine.SpinType.FREESPIN)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Amount", 1);
            App.Tracker.track(Events.LOCATION_FREE_SPIN + " " + LevelManager.CurrentLevel.levelName, parameters, false);
        }
        if (machine.spinType == SlotMachine.SpinType.BONUS)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Amount", 1);
            App.Tracker.track(Events.LOCATION_BONUS_SPIN + " " + LevelManager.CurrentLevel.levelName, parameters, false);
        }

        if (UISavedLayoutsManager.currentLayoutType == UISavedLayoutType.Landscape)
        {
            App.Tracker.track(Events.PLAY_LANDSCAPE, "Amount", 1);
        }
        else
        {
            App.Tracker.track(Events.PLAY_PORTRAIT, "Amount", 1);
        }

        // Tracking errors are logged here, so they cannot stop the spin.
        try
        {
            // A player who is not new clears the flag for good, so the event fires at most once.
            if(!App.Player.isNew)
                firstSpinEver = false;

            if (firstSpinEver)
            {
                Dictionary<string, object> parameters = new Dictionary<string, object>();
                parameters.Add("First Time User", firstSpinEver.ToString().ToLower());
                App.Tracker.track(Events.GAME_INITIATED_FTUX, parameters, false);

                firstSpinEver = false; //not first spin for this huyman anymore
            }
        }
        catch (System.Exception ex)
        {
            D.LogClientError("Error while FTUX tracking in ReelsManager.Spin()", null);
            UnityEngine.Debug.LogException(ex);
        }
        #endregion
    }
    #endregion

    #region Powerup Accumulator
    /// <summary>
    /// Gates the whole power-up system.
    /// </summary>
    public bool hasPowerSpins = false;

    // powerup properties
    public bool power_up_active = false;
    /// <summary>
    /// Per-spin results: RunPowerupSystem clears both at the start of every spin, and
    /// CheckPowerupSystem sets power_up_finished when the mode ends.
    /// </summary>
    public bool power_up_finished = false;
    /// <summary>
    /// Charge kept between 0 and 100.
    /// </summary>
    public int power_up_charge = 0;
    public bool power_up_charge_hit = false;
    // powerup tweakables
    private int powerUpChargeAmt = 6;
    public float powerUpChargeChance = 0.2222f;
    private int powerUpDrainAmt = 10;
    public decimal power_up_mult = 1;
    /// <summary>
    /// Sum of spinBetLevel over the charging spins; ActivatePowerupMode derives the power-up bet
    /// from it.
    /// </summary>
    decimal powerUpSpinBetTotal = 0;

    /// <summary>
    /// Works on normal spins only. While inactive, a spin charges only with all lines on, and not
    /// when the bet is at most 1 while credits exceed 200 play prices. A charge needs a successful
    /// chance roll and a placed symbol, and adds 6, so 17 hits reach 100 (16 × 6 = 96, then
    /// capped). While active, each spin drains 10, so a full charge lasts ten spins.
    /// </summary>
    void RunPowerupSystem()
    {
        power_up_charge_hit = false;
        power_up_finished = false;

        if (!(hasPowerSpins && machine.spinType == SlotMachine.SpinType.NORMAL))
            return;

        if (!power_up_active) //if the powerup is not already active
        {
            if (machine.lineLevelSelection != machine.numberOfLines
                || (betLevelSelection <= 1 && machine.currentPlayPrice * 200 < App.Player.credits))
                return;
            // if we should charge the powerup, add the spin bet to the total bet and the powerup insignia to the machine
            if (SlotsRNGGod.rand.NextDouble() < powerUpChargeChance && machine.AddGameFeatureSymbol(SlotMachine.SYMBOL_POWER))
            {
                power_up_charge_hit = true;
                power_up_charge = Math.Min(power_up_charge + powerUpChargeAmt, 100);
                powerUpSpinBetTotal += machine.spinBetLevel;
            }
        }
        else //decrease powerup charge if its active
            power_up_charge = Math.Max(power_up_charge - powerUpDrainAmt, 0);
    }

    /// <summary>
    /// Only a full, inactive charge can start the mode. The bet becomes ceil(total / ceil(100 / 6))
    /// = ceil(total / 17): seventeen charging spins at 10 give 170 / 17 = 10. If selection is
    /// locked, the bet is kept but the mode still starts.
    /// </summary>
    public void ActivatePowerupMode(decimal multiplier)
    {
        if (power_up_active || power_up_charge < 100)
            return;
        SetBetLevel(System.Math.Ceiling(powerUpSpinBetTotal / Math.Ceiling(100 / (decimal)powerUpChargeAmt)));
        power_up_mult = multiplier;
        power_up_active = true;
    }

    /// <summary>
    /// Runs after payout: a drained active power-up ends, with its multiplier and bet total reset,
    /// and OnPowerUpStopped is posted.
    /// </summary>
    void CheckPowerupSystem()
    {
        if (power_up_active && power_up_charge <= 0)
        {
            power_up_active = false;
            power_up_finished = true;
            power_up_mult = 1;
            powerUpSpinBetTotal = 0;
            NotificationCenter.DefaultCenter.PostNotification(null, "OnPowerUpStopped");
        }
    }
    #endregion

    #region Ruby checker
    /// <summary>
    /// Needs a nonzero ruby percentage, a normal spin and all lines on; the symbol is added when a
    /// roll between 0 and 99 falls below the machine's betBaseMult.
    /// </summary>
    void RunRubySystem()
    {
        if (Economy.rubySymbolsPerSpinPercent == 0 
            || machine.spinType != SlotMachine.SpinType.NORMAL
            || machine.lineLevelSelection < machine.numberOfLines)
            return;
        if (RandomSet.singleInRange(0, 99) < machine.betBaseMult)
            machine.AddGameFeatureSymbol(SlotMachine.SYMBOL_XP);
    }
    /// <summary>
    /// Award = max(symbols × rubyPerSymbol / betLevelSelection × spinBetLevel, 1), rounded and
    /// given as experience: 2 symbols, 5 per symbol and equal bets of 10 give 10. Decimal
    /// Math.Round rounds halves to even, so 2.5 gives 2.
    /// </summary>
    void CheckRubySystem()
    {
        if (machine.numRubySymbols > 0)
        {
            decimal totalRubyCount = Math.Max(machine.numRubySymbols * Economy.rubyPerSymbol / betLevelSelection * machine.spinBetLevel, 1);
            decimal rubyAward = Math.Round(totalRubyCount);
            PlayerScore.Instance.AddExp(rubyAward);
        }
    }
    #endregion


    #region Bible management
    public bool hasBibleJackpot = false;

    public float bibleJackpotChance = 0.008f;

    public int biblesAwarded = 0;
    #endregion

    #region Game Actions
    
    /// <summary>
    /// The counter is reset each spin; free, tournament and partial-line spins are skipped, and at
    /// most one bible is awarded per spin.
    /// </summary>
    void RunBibleJackpotSystem()
    {
        biblesAwarded = 0;
        //if the machine is not a respective spin type or
        if (!hasBibleJackpot || machine.spinType == SlotMachine.SpinType.FREESPIN || machine.spinType == SlotMachine.SpinType.TOURNAMENT
            || machine.lineLevelSelection < machine.numberOfLines)
            return;

        // May be null; the roll below checks it with Unity's object-to-bool conversion before
        // placing the symbol.
        BibleJackpot bj = InstantiatorManager.GetInstanceOfType("BibleJackpot", false, null) as BibleJackpot;

        // If the roll succeeds - add a bible symbol and award the machine bibles
        if (SlotsRNGGod.rand.NextDouble() < bibleJackpotChance && bj && machine.AddGameFeatureSymbol(SlotMachine.SYMBOL_BIBLE))
        {
            bj.addMachineBibles(Game.bibleJackpotLevelIndex);
            biblesAwarded++;
        }
    }

    public bool hasKeys = false;
    /// <summary>
    /// Zero means the unlock level has not been looked up yet, so a feature whose unlock level is 0
    /// is looked up again on every spin.
    /// </summary>
    private int keyLevelRequirement = 0;

    /// <summary>
    /// On normal spins past the KEYS unlock level, the chance out of 1000 is throttledXP ×
    /// keyDropRate × 1000 / xpNeeded. With price 100, no high roller, xpNeeded 1000, throttle 1 and
    /// drop rate 0.5, the threshold is 50, so Random.Range(0, 1000), which gives 0 to 999, grants a
    /// key 5% of the time.
    /// </summary>
    void RunKeySystem()
    {
        if (!hasKeys || machine.spinType != SlotMachine.SpinType.NORMAL)
            return;
        if (keyLevelRequirement == 0)
        {
            if (FeatureLocker.Instance == null)
                return;
            FeatureLocker.LockedFeature lf = FeatureLocker.Instance.GetFeatureFromName("KEYS");
            if (lf == null)
                return;
            keyLevelRequirement = lf.unlockLevel;
        }

        if (App.Player.level >= keyLevelRequirement)
        {
            decimal throttledXP = Math.Min(machine.currentPlayPrice / (HighRollerManager.isEnabled ? 10 : 1), Economy.xpNeeded * Economy.xpThrottle);
            if (UnityEngine.Random.Range(0, 1000) < throttledXP * (decimal)Economy.keyDropRate * 1000 / Economy.xpNeeded)
            {
                App.Player.Properties.keys++;
                GameControlUI.Instance.ShowFreeKeyEarnedWindow();
            }
        }

    }

    /// <summary>
    /// Buys one token. Tournament spins are topped up for free; otherwise an unaffordable price
    /// first falls back to the highest affordable bet. It then deducts credits, queues a normal
    /// token, persists it and awards experience, machine XP and a bible jackpot contribution.
    /// </summary>
    private bool PayForToken()
    {
        if (Game.tournamentMode)
        {
            // Tops the queue up to the tournament total: 20 spins allowed with 3 queued inserts
            // 17.
            machine.InsertToken(SlotMachine.SpinType.TOURNAMENT, betLevelSelection, Game.tournamentSpins - machine.GetTokenCount(SlotMachine.SpinType.TOURNAMENT));
            return true;
        }

        // Returns false and posts ShowOutOfCredits only when no bet at all is affordable.
        if (machine.currentPlayPrice > App.Player.credits && !SetHighestAffordableBet())
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "ShowOutOfCredits");
            return false;
        }

        PlayerScore.Instance.RemoveCredits(machine.currentPlayPrice);

        machine.InsertToken(SlotMachine.SpinType.NORMAL, betLevelSelection);
        CurrencyMode.makeCreditBet(betLevelSelection);
        // The persisted token is saved with the player next; PostspinFinished clears it after
        // payout, and InitTokenStorageSystem restores it.
        StoreToken();

        App.Player.SoftSave(); //saving the player at this point means that if the app crashes, at worst, the player paid for no spentm

        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Amount", machine.currentPlayPrice.ToString());
        App.Tracker.track(Events.SPIN_SPEND + " " + LevelManager.CurrentLevel.levelName, parameters, false);

        Dictionary<string, object> parametersTwo = new Dictionary<string, object>();
        parametersTwo.Add("Amount", 1);
        App.Tracker.track(Events.LOCATION_SPIN + " " + LevelManager.CurrentLevel.levelName, parametersTwo, false);

        // Experience equals the play price, divided by ten for high rollers; onMachineLeveling
        // computes the same amount.
        decimal exp = machine.currentPlayPrice;
        if (HighRollerManager.isEnabled) exp /= 10;
        PlayerScore.Instance.AddExp(exp);
        
        // When no instance exists yet, onMachineLeveling is passed as the callback that adds the
        // machine XP.
        MachineLeveling ml = InstantiatorManager.GetInstanceOfType("MachineLeveling", false, onMachineLeveling) as MachineLeveling;
        if (ml)
        {
            // Capped before the cast because converting a decimal above int.MaxValue to int throws
            // OverflowException.
            ml.addMachineXP(Game.levelName, (int)Math.Min(exp, int.MaxValue));
        }

        BibleJackpot bj = InstantiatorManager.GetInstanceOfType("BibleJackpot", false, null) as BibleJackpot;
        if (bj != null)
        {
            // Next(5, 15) over 1000 gives a small fraction of the play price: a price of 1000 and
            // a roll of 5 add 5 to the machine's jackpot.
            decimal nuChance = (decimal)SlotsRNGGod.rand.Next(5, 15) / 1000m;
            decimal nuAward = machine.currentPlayPrice * nuChance;
            bj.addMachineJackpot(Game.bibleJackpotLevelIndex, nuAward);
        }
        return true;
    }

    /// <summary>
    /// Callback for the MachineLeveling lookup; it adds the current play price as XP, divided by
    /// ten for high rollers.
    /// </summary>
    void onMachineLeveling(Component comp)
    {
        MachineLeveling ml = comp as MachineLeveling;
        decimal exp = machine.currentPlayPrice;
        if (HighRollerManager.isEnabled) exp /= 10;
        if (ml)
        {
            ml.addMachineXP(Game.levelName, (int)Math.Min(exp, int.MaxValue));
        }
    }

    #endregion

    #region Token management
    /// <summary>
    /// PlayerPrefs keys are per machine type, so each machine keeps its own pending token.
    /// </summary>
    string prefnameBetLevel;
    string prefnameLineLevel;
    /// <summary>
    /// Both keys must hold text, because RemoveStoredToken writes empty strings to mark no pending
    /// token. When both are set, the line level is restored first and then a normal token is queued
    /// at the stored bet without charging again.
    /// </summary>
    void InitTokenStorageSystem()
    {
        prefnameBetLevel = machine.type.ToString() + "_betLevel";
        prefnameLineLevel = machine.type.ToString() + "_lineLevel";

        string prevBetLevel = PlayerPrefs.GetString(prefnameBetLevel, string.Empty);
        string prevLineLevel = PlayerPrefs.GetString(prefnameLineLevel, string.Empty);

        if (prevBetLevel == string.Empty || prevLineLevel == string.Empty)
            return;

        machine.SetLineLevel(int.Parse(prevLineLevel));
        machine.InsertToken(SlotMachine.SpinType.NORMAL, decimal.Parse(prevBetLevel));
    }
    void StoreToken() // Storing happens of every token insert
    {
        PlayerPrefs.SetString(prefnameBetLevel, betLevelSelection.ToString());
        PlayerPrefs.SetString(prefnameLineLevel, machine.lineLevelSelection.ToString());
    }
    /// <summary>
    /// Empty strings make InitTokenStorageSystem skip the restore.
    /// </summary>
    void RemoveStoredToken()
    {
        PlayerPrefs.SetString(prefnameBetLevel, string.Empty);
        PlayerPrefs.SetString(prefnameLineLevel, string.Empty);
    }
    #endregion

    #region SetDebugOverrides
    /// <summary>
    /// Passed to DebugSetFixedSlotResults when debugForceFixed is set.
    /// </summary>
    public string[] debugFixedResults = new string[] { "03", "03", "03", "03", "03" };
    /// <summary>
    /// Applies the debug flags to the result that was just spun, in a fixed order.
    /// </summary>
    void SetDebugOverrides()
    {
        if (debugForceMinigame)
            machine.AddMinigameScatter();
        if (debugForceFreespin)
            machine.AddFreespinScatter();
        if (debugForceScatter)
            machine.AddScatter();
        if (debugForceWildCount > 0)
            machine.SetWildCount(debugForceWildCount);
        // Lays the sorted symbol list row by row, without key, power, ruby or bible symbols whose
        // feature is off. Past the end of the list, cells alternate between entries 1 and 0: with
        // 12 symbols on a 5×3 grid, cells 12, 13 and 14 get entries 1, 0 and 1.
        if (debugShowAllSymbols)
        {
            int count = 0;
            List<string> symbols = new List<string>(SlotsEngine.Instance.machine.allSymbols);
            symbols.Sort();
            if (symbols.Contains("ky") && !hasKeys)
            {
                symbols.Remove("ky");
            }
            if (symbols.Contains("pu") && !hasPowerSpins)
            {
                symbols.Remove("pu");
            }
            if (symbols.Contains("xp") && Economy.rubySymbolsPerSpinPercent == 0)
            {
                symbols.Remove("xp");
            }
            if (symbols.Contains("bi") && !hasBibleJackpot)
            {
                symbols.Remove("bi");
            }
            for (int y = 0; y < machine.numberOfRows; y++)
            {
                for (int x = 0; x < machine.numberOfReels; x++)
                {
                    if (count < symbols.Count)
                        machine.SetSymbol(x, y, symbols[count]);
                    else
                        machine.SetSymbol(x, y, symbols[count%2 != 0 ? 0 : 1]);
                    count++;
                }
            }
        }
        // Called only after a forcing flag; showing all symbols alone does not trigger it.
        if (debugForceMinigame || debugForceFreespin || debugForceScatter || debugForceWildCount > 0 || debugForceFixed)
            machine.Tally();
    }

    #endregion
    #region Debug Overrides
    /// <summary>
    /// Inspector toggles read by Spin, SetDebugOverrides and RunJackpotSystem.
    /// </summary>
    public bool debugForceMinigame;
    public bool debugForceFreespin;
    public bool debugForceScatter;
    public int debugForceWildCount;
    public bool debugForceFixed;
    public bool debugForceJackpot;
    public bool debugShowAllSymbols;

    #endregion

    //==============================================================

    #region ReelsStopped
    public void ReelsStopped()
    {
        // Lets the machine finish its stop handling before OnSlotsEngine_Postspin is posted to
        // listeners.
        machine.RunMachineReelsStopped();

        NotificationCenter.DefaultCenter.PostNotification(this, "OnSlotsEngine_Postspin");
    }
    #endregion

    #region PostspinFinished
    // After the post spin actions have completed, this function is called. Everything after this function is finalization.
    public void PostspinFinished()
    {
        // Runs once per spin, because a second call finds SPINNING already cleared.
        if (!HasState(State.SPINNING))
            return;

        // REDEEMING is set before SPINNING is cleared, so the state is never idle in between and
        // spin requests stay blocked.
        SetState(State.REDEEMING);
        ClearState(State.SPINNING);

        // This actually let's us register payoff AND PRINT IT!
        machine.RunMachinePayout();

        // Tournament winnings go to the tournament score, not to credits.
        if (machine.spinType == SlotMachine.SpinType.TOURNAMENT)
        {
            Game.tournamentPlayer.score += machine.finalCreditPayout;
            Game.playedTournamentSpin();
        }
        else if (machine.finalCreditPayout > 0)
        {
            // Whether AddCredits posts its notification follows WaitForCoinsToUpdateStats.
            PlayerScore.Instance.AddCredits(
                machine.finalCreditPayout,
                postNotification: MonoSingleton<GameControlUI>.Instance.WaitForCoinsToUpdateStats);

            if (MonoSingleton<GameControlUI>.Instance.WaitForCoinsToUpdateStats && MonoSingleton<GameControlUI>.Instance.scoreParticle != null)
            {
                MonoSingleton<GameControlUI>.Instance.scoreParticle.Play();
            }
        }

        // Only normal spins report their play price as spent; other spins report 0.
        if (BYOCTournamentManager.Instance != null)
            if (machine.spinType == SlotMachine.SpinType.NORMAL)
                BYOCTournamentManager.Instance.playRound(machine.currentPlayPrice, machine.finalCreditPayout);
            else {
                BYOCTournamentManager.Instance.playRound(0, machine.finalCreditPayout);
            }

        // After a normal payout the persisted token is cleared, so a restart does not replay a
        // spin already paid out.
        if (machine.spinType == SlotMachine.SpinType.NORMAL)
            RemoveStoredToken();

        // Saved before the end-of-spin systems run.
        App.Player.SoftSave(); //saving the player here means that if app crashes, at worst, the user has recieved their payout

        NotificationCenter.DefaultCenter.PostNotification(this, "OnSlotsEngine_SpinEnded");

        CheckPowerupSystem();
        RunKeySystem();
        CheckRubySystem();
        CheckJackpotSystem();
        RunDoubleUpSystem();

        // The level-up check waits until the token queue is empty, for example until a run of free
        // spins has ended.
        if (machine.NextToken() == SlotMachine.SpinType.NONE)
            PlayerScore.Instance.CheckForLevelUp();

        RunEndOfSpinMiscellany();

        // RESPIN is set when a free spin is followed by another queued free spin, or when a respin
        // is queued. A free-spin token queued after a normal spin does not set it.
        ClearState(State.RESPIN);
        if (machine.NextToken() == SlotMachine.SpinType.FREESPIN && machine.spinType == SlotMachine.SpinType.FREESPIN)
            SetState(State.RESPIN);
        if (machine.NextToken() == SlotMachine.SpinType.RESPIN)
            SetState(State.RESPIN);

        // Schedules the next spin unless the free-spin feature has just triggered; the wait is 0.8
        // s, or 1.2 s for a winning nudge.
        if (HasState(State.RESPIN | State.AUTOSPIN) && !machine.freespinFeatureTriggered)
        {
            float delay = 0.8f;

            if (machine.nudging && machine.finalCreditPayout > 0)
            {
                delay = 1.2f; //the nudge does some animations, so we wait a little longer
            }

            Invoke("Spin", delay);
        }

        // Invoke runs later, so the scheduled Spin sees the state without REDEEMING.
        ClearState(State.REDEEMING);
    }

    /// <summary>
    /// Sends daily goal events, achievements and win tracking; then handles big-win rewards for a
    /// win, or a betting tip and an ad for a loss.
    /// </summary>
    void RunEndOfSpinMiscellany()
    {
        #region Quests
        // Spin - each
        Dictionary<string, object> requirements = new Dictionary<string, object>()
        {
            { "machine", LevelManager.CurrentLevel.levelName },
            { "machine_diff", LevelManager.CurrentLevel.levelName }
        };
        DailyGoalsManager.sendEvent(GoalType.Play, 6, 1, null, true, requirements);

        // bet > X
        if (Economy.getBetCount() >= 1 && machine.spinBetLevel >= Economy.getBet(Economy.getBetCount() - 1)) //last bet possible
        {
            DailyGoalsManager.sendEvent(GoalType.Get, 10, 1, null, true, null);
        }

        // credits spent
        DailyGoalsManager.sendEvent(GoalType.Get, 2, machine.currentPlayPrice, null, true, null);
        #endregion

        #region Achievements

        // Fires only when the count is exactly 10.
        if (machine.sampleMG_Spins == 10)
        {
            AchievementsManager.UnlockAchievement(AchievementsManager.SLOTS_10_SPINS);
        }
        #endregion

        // The tracked amount is capped at int.MaxValue; free spins use a separate event name.
        if (machine.spinType != SlotMachine.SpinType.TOURNAMENT)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("Amount", Math.Min(machine.finalCreditPayout, (decimal)int.MaxValue).ToString());
            string eventName = (machine.spinType == SlotMachine.SpinType.FREESPIN
                ? Events.FREE_SPIN_WIN
                : Events.SPIN_WIN) + " " + LevelManager.CurrentLevel.levelName;
            App.Tracker.track(eventName, parameters, false);
        }

        // The second argument is true when no token remains queued, so this is the last spin of a
        // chain.
        if (QueensFavorManager.Instance != null && machine.spinType != SlotMachine.SpinType.TOURNAMENT)
            QueensFavorManager.Instance.addWinnings(machine.finalCreditPayout, machine.NextToken() == SlotMachine.SpinType.NONE);        // the last spin

        if (machine.finalCreditPayout > 0)
        {
            // credits earned
            DailyGoalsManager.sendEvent(GoalType.Get, 8, machine.finalCreditPayout, null, true, null);

            if (machine.bigWin)
            {
                // Club points are given only for big wins on spins other than free or bonus spins.
                if (FeatureLocker.Instance.HasFeature("CLUBS")
                    && machine.spinType != SlotMachine.SpinType.FREESPIN
                    && machine.spinType != SlotMachine.SpinType.BONUS
                    && FeatureLocker.IsFeatureUnlocked("CLUBS", 8))
                {
                    ClubManager.contribute(ClubManager.ClubPointsEarned_BigWin, ContributionCondition.BIG_WIN, true);
                }
                AchievementsManager.UnlockAchievement(AchievementsManager.SLOTS_BIG_WIN);
            }

            App.Player.Properties.AddWinningToMachine(LevelManager.currentLevelName, machine.finalCreditPayout);
        }
        else
        {
            GameControlUI.Instance.showBettingTip();
            showAds();
        }

    }

    /// <summary>
    /// If an interstitial is shown, autospin is cancelled through its button. Any exception is
    /// logged with its stack trace and not rethrown.
    /// </summary>
    private void showAds()
    {
        try {
            // For this game, ads are held back until the coupon check passes.
            if (SlotsApp.getGame() == SlotsApp.GameNames.LilWayneSlots) {
                if (!CouponsHandler.Instance.HasExpiredFTBCoupon(2)) {
                    return;
                }
            }
            bool didShowAd =  AdsWrapper.ShowIngameInterstitial();
            if (didShowAd)
            {
                if (ButtonAutoSpin.Instance != null)
                {
                    ButtonAutoSpin.Instance.CancelAutoSpin();
                }

            }
        } catch (Exception e) {
            D.LogClientError("Error: SlotsEngine.showAds() was called but there was some catastrophic error " + e.StackTrace, null);
        }
    }

    #endregion




    #region Jackpot
    /// <summary>
    /// Clears the hit flag, then on normal spins with a nonzero jackpot for the bet rolls 0 to
    /// 10,000,000 and places jackpot symbols by tier. With 5 reels: exactly 10,000,000 places 5;
    /// above 9,999,000, 4; above 9,970,000, 3; above 9,900,000, 2; above 9,000,000, 1; otherwise
    /// none.
    /// </summary>
    void RunJackpotSystem()
    {
        // Set default - jackpot will not be hit
        machine.jackpotHit = false;

        // Machines with the bible jackpot never roll the progressive one.
        if (!Game.progressiveJackPot || hasBibleJackpot)
            return;

        if (SlotMachine.EasyJackpotHack)
        {
            // Debug hack - force a full line of jackpot symbols
            machine.AddJackpotSymbols(machine.numberOfReels);
            return;
        }

        if (machine.spinType != SlotMachine.SpinType.NORMAL)
            return;

        if (Economy.getJackpotForTotalBet(machine.currentPlayPrice) == 0)
            return;

        int chance = RandomSet.singleInRange(0, 10000000);

        // Forces the top tier.
        if (debugForceJackpot)
            chance = 10000000;

        if (chance == 10000000) // add all symbols
        {
            machine.AddJackpotSymbols(machine.numberOfReels);
        }
        else if (chance > 9999000) // n-1
        {
            machine.AddJackpotSymbols(machine.numberOfReels - 1);
        }else if (chance > 9970000) // n-2
        {
            machine.AddJackpotSymbols(machine.numberOfReels - 2);
        }
        else if (chance > 9900000) // n-3
        {
            machine.AddJackpotSymbols(Math.Max(machine.numberOfReels - 3, 1));
        }
        else if (chance > 9000000) // n-4
        {
            machine.AddJackpotSymbols(Math.Max(machine.numberOfReels - 4, 1));
        }

    }

    /// <summary>
    /// Pays the progressive jackpot when it was hit on a normal, respin or free spin, or when the
    /// hack is on. The jackpot object is created first if missing; the total is credited before
    /// ClaimJackpot runs.
    /// </summary>
    void CheckJackpotSystem()
    {
        if (SlotMachine.EasyJackpotHack ||
        (machine.jackpotHit && Game.progressiveJackPot && (
            machine.spinType == SlotMachine.SpinType.NORMAL ||
            machine.spinType == SlotMachine.SpinType.RESPIN ||
            machine.spinType == SlotMachine.SpinType.FREESPIN)))
        {
            // Uses the jackpot stored for this level, or a new one starting at 0.
            if (Game.jackpot == null)
            {
                // Creating instance of progresive jackpot
                ProgressiveJackpot jackpot = JackPots
                    .GetJackpotFromLevelName(LevelManager.CurrentLevel.levelName);
                // if no jackpot exists then create a new jackpot
                if (jackpot == null) jackpot = new ProgressiveJackpot(0);
                // set this jackpot to the game
                Game.jackpot = jackpot;
                Game.jackpot.DataReady();
            }

            ConnectionlessPopupManager
                .EnableWindow<JackPotWinEffect>(windowIndex: Priority.Normal, maintainSingleInstance: true);

            PlayerScore.Instance.AddCredits(
                Game.jackpot.currentJackpotTotal(),
                postNotification: true);
            Game.jackpot.ClaimJackpot();
        }
    }
    #endregion

    #region Double-Up
    /// <summary>
    /// Keeps a running total across a spin chain: a normal win of 100 followed by free spins paying
    /// 50 and 30 leaves 180. Other spin types reset it to 0.
    /// </summary>
    void RunDoubleUpSystem()
    {
        if (machine.spinType == SlotMachine.SpinType.NORMAL)
            Game.DubZilch.last_awarded_amount = machine.finalCreditPayout;
        else if (machine.spinType == SlotMachine.SpinType.RESPIN || machine.spinType == SlotMachine.SpinType.FREESPIN)
            Game.DubZilch.last_awarded_amount += machine.finalCreditPayout;
        else
            Game.DubZilch.last_awarded_amount = 0;
    }
    #endregion

    #region Sampling
    /// <summary>
    /// Runs spins synchronously for statistics, queuing count normal tokens without charging
    /// credits. The loop continues while tokens remain, so free spins triggered by the last paid
    /// spin still play out. SPINNING is held the whole time, so Spin is blocked meanwhile.
    /// </summary>
    public void SampleSpins(int count)
    {
        SetState(State.SPINNING);
        while (count > 0 || machine.NextToken() != SlotMachine.SpinType.NONE)
        {
            if (machine.NextToken() == SlotMachine.SpinType.NONE)
            {
                machine.InsertToken(SlotMachine.SpinType.NORMAL, betLevelSelection);
                count--;
            }

            machine.RunMachineReelsSpinning();

            machine.RunMachineReelsStopped();

            // Sampling the triggered minigame

            if (machine.minigameFeatureTriggered)
            {
                // Gives a triggered minigame a sampled credit value by level type; None leaves the
                // value unchanged, and unknown types use the match sampler.
                switch (LevelManager.CurrentLevel.miniGame)
                {

                    case LevelManager.MiniGame.None:
                        {
                        }
                        break;

                    case LevelManager.MiniGame.Catch:
                        machine.minigameCreditValue = CatchManager.sampleGame();
                        break;

                    case LevelManager.MiniGame.Hunt:
                        machine.minigameCreditValue = HuntManager.sampleGame();
                        break;

                    case LevelManager.MiniGame.Luck:
                        machine.minigameCreditValue = PressLuckManager.sampleGame();
                        break;

                    case LevelManager.MiniGame.Match:
                        machine.minigameCreditValue = MatchManager.sampleGame();
                        break;

                    case LevelManager.MiniGame.Tap:
                        machine.minigameCreditValue = TapManager.sampleGame();
                        break;

                    case LevelManager.MiniGame.Wheel:
                        machine.minigameCreditValue = WheelManager.sampleGame();
                        break;

                    default:
                        machine.minigameCreditValue = MatchManager.sampleGame();
                        break;
                }

            }

            machine.RunMachinePayout();
        }
        machine.PrintSampling();
        ClearState(State.SPINNING);
    }
    #endregion

    #region Event mode
    public GameEvent currentGameEvent { get; private set; }

    /// <summary>
    /// A new event is ignored while one is active or when it is null; DeactivateGameEvent frees the
    /// slot.
    /// </summary>
    public void ActivateGameEvent(GameEvent ge)
    {
        if (currentGameEvent != null || ge == null)
            return;
        currentGameEvent = ge;
    }

    public void DeactivateGameEvent() { currentGameEvent = null; }

    /// <summary>
    /// Keys into the event's soft currencies and the round deltas; the big-win id is a prefix
    /// joined to a reward name.
    /// </summary>
    private string hardCurrencyId = "Tickets";
    private string spinCurrencyId = "Play Credits";
    private string scoreCurrencyId = "Winnings";
    private string bigwinCurrencyId = "Big Wins ";

    /// <summary>
    /// Deltas for the current event round. Dictionary.Add throws on a duplicate key, so each key is
    /// added once per round and the dictionary is cleared after playRound.
    /// </summary>
    private Dictionary<string, decimal> gameEventDeltas = new Dictionary<string, decimal>();

    /// <summary>
    /// Mirrors Spin for the active event, without the feature systems or on-spin tracking; it
    /// returns at once when no event is active.
    /// </summary>
    void EventSpin()
    {
        if (currentGameEvent == null)
            return;

        if (HasState(State.OVERLAY) && HasState(State.RESPIN | State.AUTOSPIN))
            Invoke("EventSpin", 1.0f);

        if ((state & ~(State.AUTOSPIN | State.RESPIN)) > 0)     // This might be the AUTOSPIN call. Just exit
            return;

        if (machine.NextToken() == SlotMachine.SpinType.NONE)       // No token left - pay for a new one
            EventPayForToken();

        // Either the deduction not issued or something went absolutely wrong
        if (machine.NextToken() == SlotMachine.SpinType.NONE)
            return;

        SetState(State.SPINNING);

        machine.RunMachineReelsSpinning();
        
        SetDebugOverrides();
        
        NotificationCenter.DefaultCenter.PostNotification(this, "OnSlotsEngine_EventSpinStarted");
    }

    /// <summary>
    /// Needs at least betLevelSelection in event spin currency and records it as a negative delta
    /// instead of taking credits. The token bet is truncate(bet × event bet / betBaseMult): 3 × 10
    /// / 25 = 1.2 gives 1.
    /// </summary>
    bool EventPayForToken()
    {
        if (currentGameEvent == null)
            return false;

        if (currentGameEvent.softCurrencies[spinCurrencyId] < betLevelSelection)
        {
            NotificationCenter.DefaultCenter.PostNotification(this, "ShowOutOfEventCredits");
            return false;
        }

        gameEventDeltas.Add(spinCurrencyId, -betLevelSelection);
        machine.InsertToken(SlotMachine.SpinType.NORMAL, System.Math.Truncate(betLevelSelection * currentGameEvent.getBet() / machine.betBaseMult));
        return true;
    }

    /// <summary>
    /// Event version of ReelsStopped; it posts OnSlotsEngine_EventPostspin instead.
    /// </summary>
    public void EventReelsStopped()
    {
        machine.RunMachineReelsStopped();

        NotificationCenter.DefaultCenter.PostNotification(this, "OnSlotsEngine_EventPostspin");
    }

    /// <summary>
    /// Same guard and flag order as PostspinFinished. Winnings targets add the payout as a delta,
    /// and big-win events credit at most one reward per spin.
    /// </summary>
    public void EventPostspinFinished()
    {
        if (!HasState(State.SPINNING))
            return;

        SetState(State.REDEEMING);
        ClearState(State.SPINNING);

        // This actually let's us register payoff AND PRINT IT!
        machine.RunMachinePayout();

        if (machine.finalCreditPayout > 0)
        {
            if (currentGameEvent.type == GameEvent.Type.WinningsTarget)
                gameEventDeltas.Add(scoreCurrencyId, machine.finalCreditPayout);
            if (currentGameEvent.type == GameEvent.Type.BigWins)
            {
                // Scans rewards from last to first and credits the first one still in progress
                // whose threshold the payout reaches: with thresholds 100, 500 and 1000 and a
                // payout of 600, the 500 reward is credited.
                for (int r = currentGameEvent.rewards.Count - 1; r >= 0; r--)
                {
                    if (currentGameEvent.rewards[r].completion == GameEventReward.Completion.InProgress &&
                        machine.finalCreditPayout >= currentGameEvent.rewards[r].extraParam)
                    {
                        gameEventDeltas.Add(bigwinCurrencyId + currentGameEvent.rewards[r].name, 1);
                        break;
                    }
                }
            }
        }

        // Sends this round's deltas, including the spin cost from EventPayForToken, and then
        // clears them for the next round.
        currentGameEvent.playRound(gameEventDeltas);
        gameEventDeltas.Clear();

        NotificationCenter.DefaultCenter.PostNotification(this, "OnSlotsEngine_EventSpinEnded");


        // Same respin rules as PostspinFinished, with a fixed 0.8 s delay before the next event
        // spin.
        ClearState(State.RESPIN);
        if (machine.NextToken() == SlotMachine.SpinType.FREESPIN && machine.spinType == SlotMachine.SpinType.FREESPIN)
            SetState(State.RESPIN);
        if (machine.NextToken() == SlotMachine.SpinType.RESPIN)
            SetState(State.RESPIN);

        if (HasState(State.RESPIN | State.AUTOSPIN) && !machine.freespinFeatureTriggered)
        {
            Invoke("EventSpin", 0.8f);
        }

        ClearState(State.REDEEMING);
    }

    #endregion
    #endregion
}
