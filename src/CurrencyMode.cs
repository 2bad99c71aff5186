/*
 * Works out the bet amount a player uses most, weighting recent sessions above older ones. Bucket
 * 0 counts this session's bets by whole-number amount, and init loads earlier sessions from
 * PlayerPrefs as buckets 1 onward. getCreditBetMode adds up each amount's counts times its
 * bucket's weight in mults and returns the top amount. makeCreditBet and getCreditBetMode call
 * init first, which loads only once until resetData.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using MiniJSON;


public class CurrencyMode
{
	private static bool initialized = false;
	private static string prefkey = "Mode_CreditBetSessions";

	// store the most recent bet plays in buckets
	private static List<Dictionary<string, int>> creditBetSessions = new List<Dictionary<string, int>>();
	
	// most recent sessions have a higher weight when calculating
	private static int[] mults = new int[]{5, 5, 5, 4, 4, 4, 3, 3, 2, 2, 0};

	// some machines are using the expo scale, so the sequence for selecting credit bets is uneven
	// we need to adapt to this
	private static bool useExpoScale = false;
	private static decimal expo = 1.3m; // increment compounds this much

	private static bool debugOutput = false;
	
	
	
	private static void init()
	{
		if (initialized)
		{
			return;
		}
		
		useExpoScale = SlotsApp.getGame() == SlotsApp.GameNames.PresidentObamaSlots;
		
		// before initialization, only one bucket
		
		creditBetSessions.Add(new Dictionary<string, int>());
		if (PlayerPrefs.HasKey(prefkey))
		{
			string storedJson = PlayerPrefs.GetString(prefkey);
			List<object> buckets = (List<object>)Json.Deserialize(storedJson);
			foreach (Dictionary<string, object> sessions in buckets)
			{
				// At most mults.Length (11) buckets are kept: non-empty stored sessions fill
				// buckets 1 to 10, and any further ones are added into bucket 10, whose weight is
				// 0; e.g. with 12 stored sessions the last two are merged there.
				if (creditBetSessions.Count < mults.Length)
				{
					// each poimnt in sessions is a new bucket
					Dictionary<string, int> d = new Dictionary<string, int>();
					foreach (string k in sessions.Keys)
					{
						d.Add(k, Convert.ToInt32(sessions[k]));
					}

					if (d.Count > 0)
					{
						creditBetSessions.Add(d);
					}
				}
				else
				{
					// compress into the back bucket
					Dictionary<string, int> agg = creditBetSessions[creditBetSessions.Count - 1];
					foreach (string k in sessions.Keys)
					{
						if (agg.ContainsKey(k))
						{
							agg[k] = agg[k] + Convert.ToInt32(sessions[k]);
						}
						else
						{
							agg.Add(k, Convert.ToInt32(sessions[k]));
						}
					}
				}
			}
		}
		
		
		
		if (debugOutput)
		{
			Debug.Log("Loading currency mode for the previous sessions...");
			for (int i=1; i<creditBetSessions.Count; ++i)
			{
				prettyPrint(i);
			}
		}

		initialized = true;
	}
	
	
	public static void resetData()
	{
		PlayerPrefs.DeleteKey(prefkey);
		creditBetSessions.Clear();
		initialized = false;
		init();
	}
	
	
	// call at app exit
	public static void storeData()
	{
		if (!initialized)
		{
			return;
		}
		
		// Bucket 0 is written first, so on the next load it becomes bucket 1 and every older
		// session moves one step down in weight.
		PlayerPrefs.SetString(prefkey, Json.Serialize(creditBetSessions));
	}
	
	
	// where the work happens
	public static void makeCreditBet(decimal amt)
	{
		init();
		
		if (useExpoScale)
		{
			amt = snapToExpoScale(amt);
		}
		
		// Amounts are keyed by their truncated whole part, e.g. 7.9 counts as 7.
		string curbet = Math.Truncate(amt).ToString();
		if (!creditBetSessions[0].ContainsKey(curbet))
		{
			creditBetSessions[0].Add(curbet, 0);
		}
		creditBetSessions[0][curbet] = creditBetSessions[0][curbet] + 1;
		prettyPrint(0);
	}
	
	
	private static List<decimal> expoScale = new List<decimal>();
	/// <summary>
	/// Returns the largest scale value not above amt, or 1 when amt is below 1. Each next value is
	/// round((previous + 1) × 1.3), giving 1, 3, 5, 8, 12; for amt 7 the loop stops at i = 2
	/// because 8 &gt; 7, so it returns 5. The values are cached and extended only as needed.
	/// </summary>
	public static decimal snapToExpoScale(decimal amt)
	{
		if (expoScale.Count == 0)
		{
			expoScale.Add(1m);
		}
		
		int i = 0; // bucket point in the array
		while (true)
		{
			while (i + 1 >= expoScale.Count)
			{
				expoScale.Add(Math.Round((expoScale[expoScale.Count - 1] + 1) * expo, 0));
			}
			
			if (expoScale[i+1] > amt)
			{
				break;
			}
			
			i++;
		}

		return expoScale[i];
	}
	
	
	// call to retrieve the present currency mode
	public static decimal getCreditBetMode()
	{
		init();
		
		Dictionary<string, int> totals = new Dictionary<string, int>();
		int max = 0;
		// Stays 0.1 when no amount has a positive weighted total, as with no bets at all or counts
		// only in bucket 10.
		decimal modeBet = 0.1m;
		
		for (int i=0; i<creditBetSessions.Count; ++i)
		{
			foreach (string curbet in creditBetSessions[i].Keys)
			{
				decimal credits = decimal.Parse(curbet);
				
				if (!totals.ContainsKey(curbet))
				{
					totals.Add(curbet, 0);
				}
				
				// Weights are never negative, so totals only grow and the running max ends at the
				// largest total, with a tie going to the amount that reached it first. E.g. {5: 2}
				// in bucket 0 scores 10 and {10: 3} in bucket 1 scores 15, so 10 is returned.
				int runningTotal = totals[curbet] + creditBetSessions[i][curbet] * mults[i];
				totals[curbet] = runningTotal;

				int newmax = runningTotal; 
				if (newmax > max)
				{
					max = newmax;
					modeBet = credits;
				}
			}
		}

		if (debugOutput)
		{
			string output = "bet tallies\n";
			foreach (string key in totals.Keys)
			{
				output += key + " - " + totals[key] + "\n";
			}
			output += "mode is " + modeBet;
			Debug.Log(output);
		}

		return modeBet;
	}
	
	
	private static void prettyPrint(int bucket)
	{
		if (!debugOutput)
			return;
		
		string debug = "credit modes for bucket " + bucket + " (multiplier is " + mults[bucket] + ")\n";
		foreach (string key in creditBetSessions[bucket].Keys)
		{
			debug += key + " - " + creditBetSessions[bucket][key] + "     (" + (creditBetSessions[bucket][key] * mults[bucket]) + ")\n";
		}
		Debug.Log(debug);
	}
}
