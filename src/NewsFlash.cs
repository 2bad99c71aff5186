/*
 * Shows a configured news message once per message text. DataReady reads the message and
 * expiration from the knobs. While the message is unexpired, it pops the message up through
 * ErrorPopup, unless the player's stats already hold this message's hash. MarkAsRead, called from
 * the popup, stores that hash and saves the player.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class NewsFlash
{
  private const string NEWS_FLASH_HASH = "new_flash_hash";
  private static string Message;
  private static DateTime Expiration;

  public static void DataReady()
  {
    var newsFlash = SlotsApp.Data.getKnobs().getNewsFlashConfiguration();
    if (newsFlash == null)
    {
      return;
    }
    Message = newsFlash.getString("message", "");
    var expirationString = newsFlash.getString("expiration", "");
    // An unparsable expiration is logged and the flash is skipped.
    try
    {
       Expiration = DateTime.Parse(expirationString);
    }
    catch (Exception e)
    {
        Debug.LogWarning(e.Message);
        return;
    }
    if (Expiration.CompareTo(DateTime.UtcNow) > 0)
    {
      var player = App.Player;
      // A player still at level 1 with no experience gets no flash.
      if (player.level == 1 && player.experience == 0)
      {
        return;
      }
      if (!player.PLAYER_STATS.ContainsKey(NEWS_FLASH_HASH) || player.PLAYER_STATS[NEWS_FLASH_HASH] != MessageHash())
      {
        ErrorPopup.ShowErrorPopup("News Flash!", Message, true);
      }
    }
  }

  public static void MarkAsRead()
  {
    if (Message != null)
    {
      var player = App.Player;
      // Removing the old entry first keeps Add from meeting an existing key.
      player.PLAYER_STATS.Remove(NEWS_FLASH_HASH);
      player.PLAYER_STATS.Add(NEWS_FLASH_HASH, (decimal)MessageHash());
      player.SaveState();
    }
  }

  // string.GetHashCode differs from one run to the next, so the saved mark hashes the message's bytes.
  private static int MessageHash()
  {
    // Takes the first four bytes of the MD5 digest of the UTF-8 text as an int.
    return BitConverter.ToInt32(MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Message)), 0);
  }
}
