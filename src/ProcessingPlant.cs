/*
 * Scene-wide stock store that turns stored material into money, either in chunks through Burn or
 * over real elapsed time through Process. Rates come from the summed depot properties given to
 * SetProperties.
 */
using UnityEngine;
using System.Collections;

public class ProcessingPlant : MonoBehaviour {
	
	private int _time;
	/// <summary>
	/// Current stock as a float, so Process can remove fractional amounts.
	/// </summary>
	private float _amount;
	
	public float PricePerKG = 1.2f;
	public int BaseCapacity = 25000;
	
	private float _realpriceperkg = 1;
	private float _boosts;
	/// <summary>
	/// Fractional money carried between Process calls.
	/// </summary>
	private float _funds;
	
	
	private static ProcessingPlant _instance;
	
	public static ProcessingPlant Instance {
		get{
			return _instance;
		}
	}
	
	
	void Awake() {
		_instance = this;
		_time = CurrentSeconds();
	}
	
	public int Amount {
		get {
			return Mathf.RoundToInt(_amount);
		}
	}
	
	public void AddAmount(int amount) {
		_amount+=amount;
	}
	
	public void SetProperties(DepotProperties[] props) {
		_boosts = 0;
		_realpriceperkg = 0;
		// Both totals restart from zero, so an empty array stops processing and makes every payout
		// zero.
		foreach(DepotProperties prop in props) {
			_boosts += prop.BurnModifier;
			_realpriceperkg += prop.PriceModifier*PricePerKG;
		}
	}
	
	public float Boosts {
		get {
			return _boosts;
		}
	}
	
	/// <summary>
	/// Burns at most the current stock and pays amount*price*(1+Bonus), rounded. For example, 100
	/// with a price of 1.2 and a Bonus of 0.5 pays 180.
	/// </summary>
	public int Burn(int amount) {
		if(_amount < amount) {
			amount = Mathf.RoundToInt(_amount);
			_amount = 0;
			AchievementManager.Instance.AddProgress("burned",amount);
			return Mathf.RoundToInt(amount*_realpriceperkg*(1+LocalPlayer.Instance().Bonus));
		}
		_amount -= amount;
		AchievementManager.Instance.AddProgress("burned",amount); 
		return Mathf.RoundToInt(amount*_realpriceperkg*(1+LocalPlayer.Instance().Bonus));
	}
	
	public int Process() {
		int now = CurrentSeconds();
		int delta = now-_time;
		_time = now;
		
		// Burns 1.6 per second per boost point, capped at the stock. For example, 10 s at 1 boost
		// burns 16.
		float amount = delta*1.6f*_boosts;
		if(_amount < amount) {
			amount=_amount;
		}
		AchievementManager.Instance.AddProgress("burned",amount);
		_amount-=amount;
		if(_amount < 0) {
			_amount=0;
		}
		_funds+=amount*_realpriceperkg*(1+LocalPlayer.Instance().Bonus);
		// Only whole units are returned. For example, 19.2 pays 19 and keeps 0.2 for the next
		// call.
		int send = Mathf.FloorToInt(_funds);
		_funds-=send;
		return send;
	}
	
	private int CurrentSeconds() {
		return SSTools.Seconds();
	}
	
	public System.Collections.IDictionary Serialize() {
		
		return new System.Collections.Generic.Dictionary<string,object>() {
			{"Time",_time},
			{"Amount",_amount}
		};		
		
	}
	
	/// <summary>
	/// Restoring the saved time makes the next Process pay for the time elapsed since the save.
	/// </summary>
	public void Deserialize(System.Collections.IDictionary data) {
		
		_time = SSTools.GetDictInt("Time",data);
		_amount = SSTools.GetDictFloat("Amount",data);
		
	}
}
