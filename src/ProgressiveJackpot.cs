using UnityEngine;

using System;
using pririto.storage;


// the progressive jackpot keeps track of the jackpot
// on the machine.
public class ProgressiveJackpot {

	
	public System.Action jackPotClaimed = delegate { };

    // the time the current jackpot started calculating to.
    private DateTime _currentJackpotStart;	
    // the time which we stopped calculating to.
    private double _lastCalculationSeconds;
    private int _jackpotInterval;
    private System.Random _random;
    private DateTime _lastUpdate;
	
	// the cumulative total jackpot
    private int _jackpotTotal;
    // the previous jackpot total
    private decimal _previousJackpotTotal;
    private int _jackpotIndex;

    // -- cached strings --
    private string _jackPotText = string.Empty;

	[HideInInspector]
	public decimal jackpotMultiplier = 1;
	
    // -- configuration --
    // construct from our server config.
    private bool _initOnce = false;
    // this is the base jackpot that is always set.
    int INITIAL = 0;
    int[] RATE;
    int[] RESET;

    private bool _firstCalculation = true;

    public ProgressiveJackpot(int initial = 0)
    {
        INITIAL = initial;
    }

    public int JackpotTotal
    {
        get { return _jackpotTotal; }
        set { _jackpotTotal = value; }
    }

    public decimal currentJackpotTotal()
    {
        // A 5x timed sale multiplies the total by 5; the text divides by 5 again and adds "(5x) ".
        int five_x_multiplier = (Five_X_Jackpot) ? 5 : 1;
        // Scales with initial credits, e.g. 1000 initial credits doubles the amount.
        decimal credits_multiplier = Economy.initialCredits / 500m;
        decimal total_jackpot = CurrentJackpot() * jackpotMultiplier * five_x_multiplier * credits_multiplier;
        return total_jackpot;
    }

    public int currentJackPototalInt()
    {
        return decimal.ToInt32(currentJackpotTotal());
    }

    public bool Five_X_Jackpot
    {
        get { return MonoSingletonSelfGenerating<TimedSalesHandler>.Instance.IsTimedSaleActive(SaleType.TimedSale1_Jackpot); }
    }

    public decimal previousJackpotTotal
    {
        get { return _previousJackpotTotal; }
    }

    public string JackPotText
    {
        get { return _jackPotText; }
    }

    // seed
    private int _seed = 1234567;
    public int Seed
    {
        get { return _seed; }
        set { _seed = value; }
    }

    /// <summary>
    /// All jackpot cycles are counted from this fixed moment, read the same whatever the device's
    /// date format, so every device with the same seed and config gets the same value at the same
    /// time.
    /// </summary>
    DateTime DAWN_OF_TIME = DateTime.Parse("06/01/2013 12:00:00", System.Globalization.CultureInfo.InvariantCulture);


    // this function should be called when timestamp_of_load < 24 hours old
    // if > 24hrs ish in the past then we should call hardReset and get new values from the server
    public bool DataReady()
    {
        try
        {
            // The rate and reset ranges are read once; later calls only restart the calculation.
            if (!_initOnce)
            {
                // grab the data from thesys.knobs
                KnobsModel knobs_model = (KnobsModel)App.Storage.getData("knobs");
                JsonDictionary progressive_jackpot_config = knobs_model.getProgressiveJackpotConfiguration();

                bool enabled = progressive_jackpot_config.getBool("enabled");
                // A disabled config returns false and leaves the ranges unset, so the UI stays
                // hidden.
                if (!enabled)
                {
                    return false;
                }

                var rate_array = progressive_jackpot_config.getList("rate");
                var reset_array = progressive_jackpot_config.getList("reset");
                
                int rate_length = rate_array.Count;
                int reset_length = reset_array.Count;

                RATE = new int[rate_length];
                RESET = new int[reset_length];
                for (int i = 0; i < rate_length; i++)
                {
                    // Index 0 is the low bound and index 1 the high bound, so each list needs at
                    // least two entries.
                    RATE[i] = int.Parse(rate_array[i].ToString());
                }

                for (int i = 0; i < reset_length; i++)
                {
                    RESET[i] = int.Parse(reset_array[i].ToString());
                }

                _initOnce = true;
            }

            // ok if we have the data we're good.
            _lastUpdate = DateTime.UtcNow;  // now our calculations are based on this!
            // Makes the next CurrentJackpot replay the cycles from DAWN_OF_TIME.
            _firstCalculation = true;
            _jackPotText = GetCurrentJackpotTotalText();  // this is our homebrew ticker for the jackpot - begins here :)
            return true;
        }
        catch (Exception e) { Debug.LogException(e); return false; }
       

    }

    private string GetCurrentJackpotTotalText()
    {
        if (Five_X_Jackpot)
        {
			return "(5x) " + (currentJackpotTotal() / 5).ToString(Game.numberFormat);
        }
        return currentJackpotTotal().ToString(Game.numberFormat);
    }

    
    // -- private functions --
    // this calculates the current and future stuff.
    private int CurrentJackpot()
    {
        try
        {
            if (_firstCalculation)
            {
                // reset the random seed always so that the prng behaves
                _random = new System.Random(_seed);

                //if it's the first time since the app was started lets go
                var loadTime = DateTime.UtcNow - DAWN_OF_TIME;          // step 1
                _lastCalculationSeconds = Math.Floor(loadTime.TotalSeconds);   // step 2
                _jackpotIndex = 0;                                             // step 3
                var rnd_range = RESET[1] + 1;
                // Next excludes the upper bound, hence the +1: each interval falls between
                // RESET[0] and RESET[1] seconds inclusive.
                _jackpotInterval = _random.Next(RESET[0], rnd_range);      // first calculation for jackpot interval
                // Steps over whole past cycles until the current one is reached; the remainder is
                // the seconds spent in this cycle.
                while (_lastCalculationSeconds >= _jackpotInterval)
                {
                    _lastCalculationSeconds -= _jackpotInterval; 
                    _jackpotInterval = _random.Next(RESET[0], rnd_range);
                    _jackpotIndex++;
                }
                // this is the date on which the current calculation of the jackpot *began* with its current interval.
                // it affects the intervals and accumulated resets of the jackpot.
                // this data should be sent from the server.
                _currentJackpotStart = DateTime.UtcNow.AddSeconds((_lastCalculationSeconds * -1));
                // get the number of millis since last event
                // get the amount to award
                _jackpotTotal = INITIAL; // base reward
                var rnd_rate = RATE[1] + 1;
                // Adds one random gain between RATE[0] and RATE[1] per elapsed second of the
                // current cycle.
                for (int i = 0; i < _lastCalculationSeconds; i++)
                {
                    _jackpotTotal += _random.Next(RATE[0], rnd_rate);
                }

                _firstCalculation = false;
            }
            else //check how long has it passed since the last calculation
            {
                // step 1
                var currentJackpotTime = DateTime.UtcNow - _currentJackpotStart;
                // check for reset
                if (currentJackpotTime.TotalSeconds >= _jackpotInterval)
                {
                    _firstCalculation = true;
                    return _jackpotTotal;
                }
                // step 2
                // calculate the number of seconds elapsed between th last calculation and the seconds since the current jackpot started.
                var newSecondsToCalculate = Math.Floor(currentJackpotTime.TotalSeconds - _lastCalculationSeconds);
                // update the last calculation seconds by the whole seconds counted
                _lastCalculationSeconds += newSecondsToCalculate;
                // step 3
                for (int i = 0; i < newSecondsToCalculate; i++)
                {
                    var rnd_rate = RATE[1] + 1;
                    _jackpotTotal += _random.Next(RATE[0], rnd_rate);
                }
            }
            // this is our total return.
            return _jackpotTotal;
        }
        catch(Exception e) { Debug.LogException(e); return 0; }
    }
    
    public bool Update()
    {
        try
        {
            _jackPotText = GetCurrentJackpotTotalText();
            _lastUpdate = DateTime.UtcNow;

            return true;
        }
        catch (Exception e) { Debug.LogException(e); return false; }
    }

    public void forceUIUpdate() 
    {
        _jackPotText = GetCurrentJackpotTotalText();
    }

    public void ClaimJackpot()
    {
        try
        {
            Player current_user = App.Player;
            _previousJackpotTotal = currentJackpotTotal();
            // Reads the total once for the stored value and again for sync; both reads can add
            // gains, so they may differ.
            current_user.Properties.SyncJackpot = currentJackpotTotal();
            // take the jackpot to zero.
            _jackpotTotal = 0;
            _jackPotText = GetCurrentJackpotTotalText();
            jackPotClaimed();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }
}
