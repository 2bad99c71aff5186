/*
 * Reads the "config" TextAsset, parses it with MiniJSON and copies each entry into a fresh
 * AppConfig. The private fields are read only through Key, GetServerURL and GetSupportEmail, which
 * work only on an instance built by Load.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The game's settings (App.Config), read from the TextAsset "config" in Resources.
/// </summary>
public class AppConfig
{
	private const string RESOURCE = "config";

	public string gamePathName;
	public string gameName;
	public string recommenderUrl;
	public string twitterViralText;
	public string twitterViralImage;
	public string smsViralText;
	public string pinterestViralText;
	public string pinterestViralImage;
	public string emailSubjectViralText;
	public string emailBodyViralText;
	public string ResourcesDataPath;
	private string serverUrl;
	private string supportEmail;
	private string vipSupportEmail;
	private int vipSupportMinimumPurchase;
	private Dictionary<string, object> keys;

	public static AppConfig Load()
	{
		// If the asset is absent, asset.text throws. A missing entry makes an indexer below throw
		// KeyNotFoundException, and a non-string value fails its cast.
		TextAsset asset = Resources.Load(RESOURCE) as TextAsset;
		Dictionary<string, object> data = Json.Deserialize(asset.text) as Dictionary<string, object>;
		AppConfig config = new AppConfig();
		config.gamePathName = (string)data["gamePathName"];
		config.gameName = (string)data["gameName"];
		config.recommenderUrl = (string)data["recommenderUrl"];
		config.twitterViralText = (string)data["twitterViralText"];
		config.twitterViralImage = (string)data["twitterViralImage"];
		config.smsViralText = (string)data["smsViralText"];
		config.pinterestViralText = (string)data["pinterestViralText"];
		config.pinterestViralImage = (string)data["pinterestViralImage"];
		config.emailSubjectViralText = (string)data["emailSubjectViralText"];
		config.emailBodyViralText = (string)data["emailBodyViralText"];
		config.ResourcesDataPath = (string)data["resourcesDataPath"];
		config.serverUrl = (string)data["serverUrl"];
		config.supportEmail = (string)data["supportEmail"];
		config.vipSupportEmail = (string)data["vipSupportEmail"];
		// MiniJSON hands numbers back boxed as long or double, which a plain (int) cast would
		// reject; Convert.ToInt32 accepts either.
		config.vipSupportMinimumPurchase = Convert.ToInt32(data["vipSupportMinimumPurchase"]);
		// "keys" must be a JSON object, or this cast throws.
		config.keys = (Dictionary<string, object>)data["keys"];
		return config;
	}

	/// <summary>The store id of a named product; the name itself when it has none.</summary>
	public string Key(string name)
	{
		object key;
		// Unmapped names fall through unchanged: with keys {"coins_small": "pack_01"},
		// Key("coins_small") gives "pack_01" and Key("coins_big") gives "coins_big".
		return keys.TryGetValue(name, out key) ? (string)key : name;
	}

	public string GetServerURL()
	{
		return serverUrl;
	}

	/// <summary>Players who have spent at least the VIP minimum write to the VIP support address.</summary>
	public string GetSupportEmail(int totalPurchase)
	{
		// The threshold is inclusive: with a minimum of 50, a total of 50 picks the VIP address
		// and 49 the regular one.
		return totalPurchase >= vipSupportMinimumPurchase ? vipSupportEmail : supportEmail;
	}
}
