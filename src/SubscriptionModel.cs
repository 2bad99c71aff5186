/*
 * Holds one subscription's dates, period, token and server id, and round-trips them through a JSON
 * string via Encode and Decode for PlayerPrefs storage.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System;

public class SubscriptionModel 
{
	//fields
	private DateTime firstSubscribed;
	private DateTime lastCollected;
	private int period;
	private string token;
	private string subscription_id;


	/// <summary>
	/// Dates are handed to the serializer as DateTime values; Decode reads them back by parsing
	/// their string form.
	/// </summary>
	public string Encode()
	{
		var dictionary = new Dictionary<string, object>();
		dictionary.Add("firstSubscribed", this.firstSubscribed);
		dictionary.Add("lastCollected", this.lastCollected);
		dictionary.Add("period", this.period);
		dictionary.Add("id",subscription_id);
		dictionary.Add("token",token);
		
		return Json.Serialize(dictionary);
	}
	
	public void Decode(string JSONString)
	{
        var dictionary = Json.Deserialize(JSONString) as IDictionary;
		
		// An empty JSON object leaves every field at its default.
		if (dictionary.Keys.Count == 0)
            return;
		
        this.FirstSubscribed = DateTime.Parse(dictionary["firstSubscribed"].ToString());
        this.LastCollected = DateTime.Parse(dictionary["lastCollected"].ToString());
        this.Period = int.Parse(dictionary["period"].ToString());
		// A null token or id is replaced by a fixed text value.
		this.Token = dictionary["token"] != null ? dictionary["token"].ToString() : "no_token";
		this.Id = dictionary["id"] != null ? dictionary["id"].ToString() : "no_id";
	}

	public override string ToString()
	{
		return Encode();
	}
	
	#region Setters And Getters
	public DateTime FirstSubscribed
	{
		get { return this.firstSubscribed; }
		set { this.firstSubscribed = value; }
	}
	
	public DateTime LastCollected
	{
		get { return this.lastCollected; }
		set { this.lastCollected = value; }
	}
	
	public int Period
	{
		get
		{ 
			return period; 
		}
		// Zero is stored as 7, so a decoded period of 0 still reads as seven.
		set
		{ 
			if(value == 0)
				period = 7;
			else
				period = value; 
		}
	}
	
	public string Token 
	{
		get{return token;}
		set{token = value;}
	}
	
	public string Id
	{
		get{return subscription_id;}
		set{subscription_id = value;}
	}
	
	#endregion
	
}
