using UnityEngine;
using System;

public static class MetricSystem  {
	/// <summary>
	/// Index 0 has no suffix; each step up stands for a factor of 1000, and the colour tags are
	/// NGUI markup.
	/// </summary>
	private static string[] affix = { "", "[ccbbaa] K[-]", "[bbbbcc] M[-]", "[ffcc77] B[-]", "[99bbff] T[-]" };
	
	public static string ConvertCurrencyToMetric(decimal number, int maxDecimals = 2, int minDecimals = 0, int minDigits = 2, int condenseAfter = 10)
	{
		// Zero would skip the digit loop, so it returns "0" at once.
		if(number == 0) return "0"; // little exception
		string result = "error";

		int start = 0; int end = 0;
		
		// Increase magnitude by times 10 until reaching at least one integer digit
		for (; number >= 1; number /= 10) {
			if(number % 10 == 0 && start == end) 
				start += 1;
			end += 1;
		}
		
        // Use appropriate affix
        int affixIndex = Math.Min((start + maxDecimals) / 3, affix.Length - 1);

        // take one step closer, if it is only two digits
        if (end - affixIndex * 3 < minDigits) affixIndex -= 1;

        // above maximum use trillions
        for (; end - affixIndex * 3 > condenseAfter; affixIndex++) ;
        
        // Holds the index inside the affix table whatever the two steps above did.
        affixIndex = Math.Max(Math.Min(affixIndex, affix.Length - 1), 0);
		end -= affixIndex * 3;
		
		// Multiply so that the only number before decimal point is the old ending zeroes
		for (; end > 0; end--)
			number *= 10;
		
        // Round a bit
        number = Math.Round(number, maxDecimals);
		
		// Decimals logic
		string numberFormat = "#,###.";
		// minDecimals places are always shown, the rest only when nonzero; e.g. 2 and 1 give
		// "#,###.0#".
		for (int i = 0; i < maxDecimals; i++)
			numberFormat += i < minDecimals ? "0" : "#";
		
		result = number.ToString(numberFormat) + affix[affixIndex];
		
		return result;
	}
	
	/// <summary>
	/// Returns the number text and a suffix apart; below 1000 the number is shown in full with an
	/// empty suffix.
	/// </summary>
	public static string[] GetSplitConversion( float number ) {
		string[] retVal = new string[2];
		
		float cutoff = 10;
		// When the loop stops, i is the digit count of the integer part, e.g. 45000 stops at i 5
		// and gives "45" with "K".
		for( int i = 1; i < 16; ++ i ) {
			if( number >= cutoff ) {
				cutoff *=10;
				continue;
			} else {
				if( i <= 3 )  {
					retVal[0] = number +""; 
					retVal[1] = "";
					break;
				}
				if (i > 12) {
					retVal[0] = (number / Mathf.Pow(10,12)).ToString("###.#");
					retVal[1] = "T";
					break;
				}
				if (i > 9) {
					retVal[0] = (number / Mathf.Pow(10,9)).ToString("###.#");
					retVal[1] = "B";
					break;
				}
				if (i > 6) {
					retVal[0] = (number / Mathf.Pow(10,6)).ToString("###.#");
					retVal[1] = "M";
					break;
				}
				if (i > 3) {
					retVal[0] = (number / Mathf.Pow(10,3)).ToString("###.#");
					retVal[1] = "K";
					break;
				}
			}
		}
		
		return retVal;
	}
}
