/*
 * Holds one ProgressiveJackpot per level name in a shared static table, so a jackpot stored by one
 * screen can be read by another.
 */
using UnityEngine;
using System.Collections;

public static class JackPots
{

	public static Hashtable jackpotTable = new Hashtable();

    public static ProgressiveJackpot GetJackpotFromLevelName(string levelName)
    {
        ProgressiveJackpot retVal = null;
        // A level with no stored jackpot returns null.
        if (jackpotTable.ContainsKey(levelName))
        {
            retVal = (ProgressiveJackpot)jackpotTable[levelName];
        }
        return retVal;
    }

    public static void ModifyAdd(string levelName, ProgressiveJackpot progressJackpot)
    {
        // Existing entries are overwritten because Hashtable.Add throws on a duplicate key.
        if (jackpotTable.ContainsKey(levelName))
        {
            jackpotTable[levelName] = progressJackpot;
        }
        else
        {
            jackpotTable.Add(levelName, progressJackpot);
        }
    }
}
