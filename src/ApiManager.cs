using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSONSS;
using System.Text;
using System.Security.Cryptography;

public class APIManager : MonoBehaviour
{
    /// <summary>
    /// Mixed into both ends of the string that _SendRequest hashes to build the request serial.
    /// </summary>
    public string Offset = "YOUR_SIGNING_OFFSET";
	public string Server = "http://api.gameserver.example:10000";
    /// <summary>
    /// Static, so every instance shares it; 0 means no session yet. It is set from the first
    /// response carrying "dux" and is added to every later request until ResetDux clears it.
    /// </summary>
    private static long _duxsession = 0;

	public delegate void _ResponseCallback(APIResponse r);
	
	/// <summary>
	/// Taken from the last HTTP response that had one and sent back as a request header on the next
	/// call.
	/// </summary>
	private string _ETag;
    /// <summary>
    /// Time.time when the last request was sent; it returns to 0 once a reply is handled, which is
    /// how WaitTime tells that nothing is pending.
    /// </summary>
    private float _time = 0;
	
	/// <summary>
	/// Static counter, post-incremented once per request, so each request gets the next number
	/// starting from 0.
	/// </summary>
	private static int _reqcnt = 0;
	
	private LocalPlayer _local;
	private GameDataProperties _data;
	private static APIManager _instance;
	private int _funds, _containers, _totalGarbage;
	private List<LocalVehicle> _vehicles = new List<LocalVehicle>();
	private List<int> _items = new List<int>();
	private List<string> _iaps = new List<string>();
	
	public static APIManager Instance {
		get { return _instance; }
	}
	
	/// <summary>
	/// Stored multiplied by 19 and integer-divided on read, so setting 500 stores 9500 and reads
	/// back 500; code that touches _funds directly must keep that scale.
	/// </summary>
	public int Funds {
		get { return _funds / 19; }
		set { _funds = value * 19; }
	}
	public int Containers {
		get { return _containers; }
		set  { _containers = value; }
	}
	public int TotalGarbage {
		get { return _totalGarbage; }
		set  { _totalGarbage = value; }
	}
	
	public IList Items {
		get { return _items; }
	}
	public IList Vehicles {
		get { return _vehicles; }
	}
	
	/// <summary>
	/// Clearing the session makes the next response that carries "dux" set a new one.
	/// </summary>
	public void ResetDux() {
		_duxsession = 0;
	}
	
	/// <summary>
	/// An empty Globals.API_URL keeps the inspector Server value. Every run starts with 500 funds
	/// and vehicle 0 until Deserialize replaces them.
	/// </summary>
	void Awake() {
		DontDestroyOnLoad(gameObject);
		
		if (!string.IsNullOrEmpty(Globals.API_URL)) {
			Server = Globals.API_URL;
		}
		
		//Default funds
		Funds = 500;
		
		//Default vehicle
		_vehicles.Add(new LocalVehicle(0, 0, 0 ,0));
		
		_instance = this;
	}
	
	/// <summary>
	/// ProcessLocal reads both cached components, so requests handled before Start runs would find
	/// them null.
	/// </summary>
	void Start() {
		_local = LocalPlayer.Instance();
		_data = GetComponent<GameDataProperties>();
	}
	
	void Update() {
		
	}
	
	void OnDestroy() {
		_instance = null;
	}
	
	/// <summary>
	/// Seconds since the pending request was sent, or 0 when none is pending; for example a send at
	/// 10.0 read at 10.4 gives 0.4.
	/// </summary>
	public float WaitTime {
		get {
			if (_time > 0.0f) {
				return Time.time - _time;
			}
			return 0;
		}
	}
	
	/// <summary>
	/// Changes the caller's dictionary in place: "dux" is added only when a session exists and the
	/// key is absent, and "rc" is always overwritten with the next counter value. A null dictionary
	/// skips both steps and is sent as is.
	/// </summary>
	public void SendRequest(string url, IDictionary request, _ResponseCallback callback, object context = null)
    {
		if (request != null && _duxsession != 0 && !request.Contains("dux")) {
			request.Add ("dux", _duxsession);
		}
		if (request != null) {
			if (request.Contains("rc")) {
				request["rc"] = _reqcnt ++;
			} else {
				request.Add("rc", _reqcnt ++);
			}
		}
		
        _time = Time.time;
		
		// Both entry points run the local handler, so no network traffic happens; the post flag
		// only reaches APIRequest.
		StartCoroutine(_SendRequestLocal(Server, url, request, context, callback, false));
    }
	
	/// <summary>
	/// Same stamping as SendRequest; the true flag is stored on the APIRequest, and the local
	/// handler does not read it.
	/// </summary>
	public void PostRequest(string url, IDictionary post, _ResponseCallback callback, object context = null)
    {
		if (post != null && _duxsession != 0 && !post.Contains("dux")) {
			post.Add ("dux", _duxsession);
		}
		
		if (post != null) {
			if (post.Contains("rc")) {
				post["rc"] = _reqcnt ++;
			} else {
				post.Add("rc", _reqcnt ++);
			}
		}
		
		
        _time = Time.time;
		
		StartCoroutine(_SendRequestLocal(Server, url, post, context, callback, true));
    }

	/// <summary>
	/// The JSON of the request is signed as base64dux(MD5(Offset + "SS" + json + Offset)). GET puts
	/// the encoded JSON and the serial in the path, and POST sends "data=" plus base64 JSON with
	/// the serial as a query value.
	/// </summary>
	private IEnumerator _SendRequest(string server, string url, IDictionary request, object context, _ResponseCallback callback, bool post = false)
	{
        APIRequest req = new APIRequest(url, request, post);

		url = server + Uri.EscapeUriString(url);
		Dictionary<string, string> headers = new Dictionary<string, string>();
		
		headers.Add("Content-Type", "text/plain");
		if (_ETag != null) {
			headers.Add ("ETag", _ETag);
		}
		
		byte[] postbytes = null;
		if (request != null) {
            string serial = SSTools.GetBase64dux(SSTools.GetMD5(Offset + "SS" + Json.Serialize(request) + Offset));
			byte[] data = Encoding.UTF8.GetBytes(Json.Serialize(request));
			if (post) {
				postbytes = Encoding.UTF8.GetBytes(Json.Serialize(request));
				postbytes = Encoding.UTF8.GetBytes("data=" + SSTools.GetBase64(postbytes));
				url += "?serial="+serial;
			} else {
				// Ensures exactly one slash before the encoded payload, so "a/b" and "a/b/" both
				// become "a/b/<data>/<serial>/".
				if (url.LastIndexOf("/") != url.Length-1) {
					url += "/";
				}
                url = url + SSTools.GetBase64dux(data)+"/"+serial+"/";
			}
		}
		
        if (Globals.Beta) {
            Debug.Log("APIManager: " + url + ", send size=" + url.Length);
        }

		WWW w = new WWW(url, postbytes, headers);
		
		yield return w;

        _time = 0.0f;

		// Transport failures become a synthetic "fail" response with the request attached, so
		// callers handle them like server errors.
		if (!string.IsNullOrEmpty(w.error))
		{			
			Dictionary<string, string> temp = new Dictionary<string, string>();
			temp.Add("status", "fail");
			temp.Add ("error", "HTTP Error");
			temp.Add ("errorLong", w.error);
			if (callback != null) {
                callback.Invoke(new APIResponse(temp, context, callback, req));
			}
		}
		else
		{
			string result = w.text;
			
			if (w.responseHeaders.ContainsKey("ETag")) {
				_ETag = w.responseHeaders["ETag"];
			}
			
            if (Globals.Beta)
            {
                Debug.Log("APIManager: recv size=" + w.size.ToString() + ", data=" + w.text);
            }

			// An empty body calls no callback. Success responses are built without the APIRequest,
			// so their Request property is null.
			if(result != null && result.Length > 0) 
			{
                APIResponse response = new APIResponse(Json.Deserialize(result) as IDictionary, context, callback);
                if (_duxsession == 0 && response.Dict != null && response.Dict.Contains("dux")) {
					_duxsession = SSTools.GetDictLong("dux", response.Dict);				
				}
				
				if (callback != null) {
					callback.Invoke(response);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Mirrors the success and failure handling of _SendRequest but gets its reply from
	/// ProcessLocal.
	/// </summary>
	private IEnumerator _SendRequestLocal(string server, string url, IDictionary request, object context, _ResponseCallback callback, bool post = false)
	{
        APIRequest req = new APIRequest(url, request, post);

        if (Globals.Beta)
        {
            Debug.Log("APIManagerLocal: " + url + ", send size=" + url.Length);
        }

        // Waiting one frame means the callback never runs inside the SendRequest or PostRequest
        // call that started it.
        yield return new WaitForEndOfFrame();

        _time = 0.0f;

		string result = ProcessLocal(url, request);

        if (Globals.Beta)
        {
            if (string.IsNullOrEmpty(result)) {
                Debug.Log("APIManager: No response" + url);
            }
            else {
                Debug.Log("APIManager: recv size=" + result.Length + ", data=" + result);
            }
        }

		// ProcessLocal returns null for any URL it does not recognise, and this is turned into a
		// "fail" response with error "Unimplemented" and the URL as detail.
		if (string.IsNullOrEmpty(result))
		{			
			Dictionary<string, string> temp = new Dictionary<string, string>();
			temp.Add("status", "fail");
			temp.Add ("error", "Unimplemented");
			temp.Add ("errorLong", url);
			if (callback != null) {
                callback.Invoke(new APIResponse(temp, context, callback, req));
			}			
		}
		else
		{
			if(result != null && result.Length > 0) 
			{
                APIResponse response = new APIResponse(Json.Deserialize(result) as IDictionary, context, callback);
                if (_duxsession == 0 && response.Dict != null && response.Dict.Contains("dux")) {
					_duxsession = SSTools.GetDictLong("dux", response.Dict);				
				}
				
				if (callback != null) {
					callback.Invoke(response);
				}
			}
			
		}
	}
	
	/// <summary>
	/// Picks a handler by the first matching path fragment in the order below, changes the local
	/// state and returns the reply as JSON. The status starts as "ok", and handlers set "fail" only
	/// where they write it; buyvehicle and buyitem report errNoFunds with status still "ok".
	/// </summary>
	private string ProcessLocal(string url, IDictionary d) {
		Dictionary<string, object> dr = new Dictionary<string, object>();
		
		//Default response
		dr.Add ("status", "ok");
		
		// A vehicle already owned gets a bare "ok" reply with no funds or itemid. Otherwise the
		// price is charged only when funds cover it.
		if (url.IndexOf("/buyvehicle/") >= 0) {
			int id = SSTools.GetDictInt("itemid", d);
			VehicleProperties v = _data.GetVehicle(id);
			
			if (!v.Owned) {
				if (Funds >= v.Price) {
					Funds -= v.Price;
					v.Owned = true;
					AddLocalVehicle(id);
				} else {
					dr.Add ("error", "errNoFunds");
				}
				
				dr.Add ("funds", Funds);
				dr.Add ("itemid", id);
			}
			
			return Json.Serialize(dr);
		} else if (url.IndexOf("/buyitem/") >= 0) {
			int id = SSTools.GetDictInt("itemid", d);
			int itemprice = _data.GetItemPrice(id);
			
			// A paint that is its vehicle's CustomPaint is dropped from the owned items first, so
			// it can be bought again each time.
			PaintProperties pp = _data.GetItem(id) as PaintProperties;
			if (pp != null)
			{
				VehicleProperties vv = pp.GetComponentInParent<VehicleProperties>();
				if (vv.CustomPaint == pp) {
					_items.Remove(id);
				}
			}
			
			if (!IsItem(id)) {
				if (Funds >= itemprice) {
					Funds -= itemprice;
					_items.Add(id);
					
					
					// Buying a depot mod rebuilds the plant's property list from mod ID 0 plus
					// every owned mod.
					DepotProperties dp = _data.GetDepotMod(id);
					if (dp != null)
					{
						List<DepotProperties> listDepotProps = new List<DepotProperties>();
						
						foreach (DepotProperties d2 in _data.DepotMods) {
							if (d2.ID == 0 || IsItem(d2.ID)) {
								listDepotProps.Add(d2);
							}
						}
						
						ProcessingPlant.Instance.SetProperties(listDepotProps.ToArray());
					}
					
					//Achievements:
					if (id == 542) {
						AchievementManager.Instance.SetProgress("second_furnace", true);
					}
					// Items 543 to 548 each add one to "fans"; item 542 above sets
					// "second_furnace" outright.
					if (id == 543) {
						AchievementManager.Instance.AddProgress("fans", 1);
					}
					if (id == 544) {
						AchievementManager.Instance.AddProgress("fans", 1);
					}
					if (id == 545) {
						AchievementManager.Instance.AddProgress("fans", 1);
					}
					if (id == 546) {
						AchievementManager.Instance.AddProgress("fans", 1);
					}
					if (id == 547) {
						AchievementManager.Instance.AddProgress("fans", 1);
					}
					if (id == 548) {
						AchievementManager.Instance.AddProgress("fans", 1);
					}

					// Buying a CustomPaint also sets the "color" achievement.
					if (pp != null)
					{
						VehicleProperties vv = pp.GetComponentInParent<VehicleProperties>();
						if (vv.CustomPaint == pp) {
							AchievementManager.Instance.SetProgress("color", true);
						}
					}
					
				} else {
					dr.Add ("error", "errNoFunds");
				}
				
				dr.Add ("funds", Funds);
				dr.Add ("itemid", id);
			}
			
			return Json.Serialize(dr);
		} else if (url.IndexOf("/introduce/") >= 0) {
			// Each refund item the local player owns is removed and repaid: 4000 when the next
			// list entry is its id plus one, otherwise 6000. For example, a list of 10, 11 and 20
			// with 10 and 11 owned gives 4000 plus 6000, which is 10000.
			int refund = 0;
			for (int i=0; i<_data.Refunds.Length; i++) {
				int itemid = _data.Refunds[i];
				if (_local.IsItem(itemid)) {
					if (i < _data.Refunds.Length-1) {
						if (_data.Refunds[i+1]-itemid == 1) {
							refund += 4000;
						} else {
							refund += 6000;
						}
					} else {
						refund += 6000;
					}
					_local.RemoveItem(itemid);
				}
			}
			
			if (refund > 0) {
				dr.Add ("refund", refund);
				Funds += refund;
			}
			dr.Add ("funds", Funds);
			dr.Add ("jobs", Containers);
			// These entries are fixed literal values; the fuel price works out to 1.185.
			dr.Add ("token", "token");
			dr.Add ("advalue", 200);
			dr.Add ("fuelprice", (float)1185/1000);
			dr.Add ("statserial", "statserial");
			dr.Add ("secure", true);
			dr.Add ("timeofday", 0.25f);
			dr.Add ("daylength", 1200);
			dr.Add ("savekey", "savekey");
			dr.Add ("items", _items);
			dr.Add ("vehicles", SerializeVehicles());
			dr.Add ("iap", _iaps);
			
			// Reapplies owned depot mods to the plant so it matches the restored items.
			List<DepotProperties> listDepotProps = new List<DepotProperties>();
			
			foreach (DepotProperties d2 in _data.DepotMods) {
				if (d2.ID == 0 || IsItem(d2.ID)) {
					listDepotProps.Add(d2);
				}
			}
			ProcessingPlant.Instance.SetProperties(listDepotProps.ToArray());
			
			return Json.Serialize(dr);
		} else if (url.IndexOf("/getsave/") >= 0) {
			dr.Add ("savekey", "savekey");
			return Json.Serialize(dr);
		} else if (url.IndexOf("/putsave/") >= 0) {
			return Json.Serialize(dr);
		} else if (url.IndexOf("/save/") >= 0) {
			// Echoes name and uniqueid when given and always answers id 0.
			int id = SSTools.GetDictInt("id", d);
			if (d.Contains("name")) {
				dr.Add ("name", d["name"]);
			}
			dr.Add ("id", 0);
			if (d.Contains("uniqueid")) {
				dr.Add ("uniqueid", d["uniqueid"]);
			}
			dr.Add ("savekey", "savekey");
			
			return Json.Serialize(dr);
		} else if (url.IndexOf("/iap/") >= 0) {
			string iapid = SSTools.GetDictString("iapid", d);
						
			// Each purchase id is recorded once. The four funds packs add 5000, 12000, 30000 or
			// 100000, the vehicle purchase adds vehicle 1 if it is absent, and the other listed
			// ids are only recorded.
			if (!_iaps.Contains(iapid)) {
				_iaps.Add (iapid);
			}
			
			if (iapid == "com.jallerel.gts.5k") {
				Funds += 5000;
			} else if (iapid == "com.jallerel.gts.12k") {
				Funds += 12000;
			} else if (iapid == "com.jallerel.gts.30k") {
				Funds += 30000;
			} else if (iapid == "com.jallerel.gts.100k") {
				Funds += 100000;
			} else if (iapid == "com.jallerel.gts.race") {
			} else if (iapid == "com.jallerel.gts.outbreak") {
			} else if (iapid == "com.jallerel.gts.halloween") {
			} else if (iapid == "com.jallerel.gts.christmas") {
			} else if (iapid == "com.jallerel.gts.vehicle") {
				AddLocalVehicle(1);
			}

			dr.Add ("iapid", iapid);
			dr.Add ("funds", Funds);
			dr.Add ("items", _items);
			dr.Add ("vehicles", SerializeVehicles());
			return Json.Serialize(dr);
		} else if (url.IndexOf("/refundiap/") >= 0) {
			string iapid = SSTools.GetDictString("iapid", d);
			// Only the vehicle purchase is reversed, by removing vehicle 1.
			if (iapid == "com.jallerel.gts.vehicle") {
				RemoveLocalVehicle(1);
			}
			dr.Add ("items", _items);
			dr.Add ("vehicles", SerializeVehicles());
			return Json.Serialize(dr);
		} else if (url.IndexOf("/stats/") >= 0) {
			// The reported distance is added to the matching vehicle's total, and unknown vehicle
			// ids are ignored. Jobs is read but not stored.
			IDictionary s = d["stats"] as IDictionary;
			int jobs = SSTools.GetDictInt("jobs", s);
			int dist = SSTools.GetDictInt("distance", s);
			int vid = SSTools.GetDictInt("vid", s);
			LocalVehicle lv = GetLocalVehicle(vid);
            if (lv != null)
            {
                lv._distance += dist;
            }
			dr.Add ("statserial", "statserial");
			return Json.Serialize(dr);
		} else if (url.IndexOf("/rate/") >= 0) {
			// With AdValue 200 and Bonus 0.1, this adds round(5 × 200 × 1.1), which is 1100.
			Funds += Mathf.RoundToInt (5 * _local.AdValue * (1 + _local.Bonus));
			dr.Add ("funds", Funds);
			return Json.Serialize(dr);
        }
        else if (url.IndexOf("/ad/") >= 0) {
            // With the same values, one ad adds round(200 × 1.1), which is 220.
            Funds += Mathf.RoundToInt(_local.AdValue * (1 + _local.Bonus));
			dr.Add ("funds", Funds);
			dr.Add ("token", "token");
			return Json.Serialize(dr);
		} else if (url.IndexOf("/pay/") >= 0) {
			int amount = SSTools.GetDictInt("amount", d);
			string token = SSTools.GetDictString("token", d);
			
			// A negative amount fails with no error code, and an amount above funds fails with
			// errNoFunds; zero succeeds and charges nothing.
			if (amount >= 0) {
				if (Funds >= amount) {
					Funds -= amount;
					dr.Add ("funds", Funds);
					dr.Add ("token", "token");
				} else {
					dr["status"] = "fail";
					dr.Add ("error", "errNoFunds");
					
				}
			} else {
				dr["status"] = "fail";
			}
			
			return Json.Serialize(dr);
		} else if (url.IndexOf("/offer/") >= 0) {
			int type = SSTools.GetDictInt("type", d);
			// Type 1 adds round(200 × (1 + Bonus)), type 2 adds whatever the plant's Burn(1000)
			// returns, and any other type only reports funds.
			if (type == 1) {
				Funds += Mathf.RoundToInt(200 * (1 + _local.Bonus));
			} if (type == 2) {
				Funds += ProcessingPlant.Instance.Burn(1000);
			}
			dr.Add ("type", type);
			dr.Add ("funds", Funds);
			return Json.Serialize(dr);
		} else if (url.IndexOf("/buyfuel/") >= 0) {
			int amount = SSTools.GetDictInt("amount", d);
			bool funds = SSTools.GetDictBool ("funds", d);
			if (funds) {
				// Price is in whole units per 1000 fuel, truncated: at 1.185, 2000 fuel costs 2,
				// while 500 fuel truncates to 0, which zeroes the amount and fails with errAmount.
				int price = (int)(_local.FuelPrice * amount/1000.0);
				if (price < 0) price = 0;
				if (price == 0) amount = 0;
				
				if (price > 0 && amount > 0) {
					if (price <= Funds) {
						Funds -= price;
						dr.Add ("funds", Funds);
						dr.Add ("amount", amount);
					} else {
						dr.Add ("error", "errNoFunds");
						dr["status"] = "fail";
					}
				} else {
					dr.Add ("error", "errAmount");
					dr["status"] = "fail";
				}
			} else {
				// When not paying from funds, the requested amount is granted with no charge or
				// check.
				dr.Add ("funds", Funds);
				dr.Add ("amount", amount);
			}
			
			return Json.Serialize(dr);
			
		} else if (url.IndexOf("/container/") >= 0) {
			int nr = SSTools.GetDictInt("nr", d);
			int vehicleid = SSTools.GetDictInt("vid", d);
			int heli = SSTools.GetDictInt("fly", d);
			LocalVehicle lv = GetLocalVehicle(vehicleid);
			if (lv != null) {
				// The capacity check happens before adding, so one container can take the load
				// above GarbageCapacity. A full vehicle still gets its counts reported without
				// change.
				if (lv._garbage < _data.GetVehicle(vehicleid).GarbageCapacity) {
					lv._containers ++;
					Containers ++;
					// Random.Range with integers excludes 200, so a container adds 200 to 299, or
					// 400 to 598 when "fly" is 1.
					lv._garbage += (UnityEngine.Random.Range(100, 200) + 100) * (heli+1);
				}
				
				dr.Add ("containers", lv._containers);
				dr.Add ("total_containers", Containers);
				dr.Add ("amount", lv._garbage);
				
			} else {
				dr.Add ("error", "errVehicle");
				dr["status"] = "fail";
			}
			
			return Json.Serialize(dr);
			
		} else if (url.IndexOf("/unload/") >= 0) {
			int vehicleid = SSTools.GetDictInt("vid", d);
			LocalVehicle lv = GetLocalVehicle(vehicleid);
			if (lv != null) {
				// Moves the vehicle's whole load into the plant, reports both amounts and empties
				// the vehicle.
				ProcessingPlant.Instance.AddAmount(lv._garbage);
				
				dr.Add ("amount", lv._garbage);
				dr.Add ("total_amount", ProcessingPlant.Instance.Amount);
				
				lv._garbage = 0;
				
			} else {
				dr.Add ("error", "errVehicle");
				dr["status"] = "fail";
			}

			return Json.Serialize(dr);
		} else if (url.IndexOf("/process/") >= 0) {
			// The plant's Process result is added to funds, and the plant's remaining amount is
			// reported.
			int income = ProcessingPlant.Instance.Process();

			Funds += income;
			dr.Add ("funds", Funds);
			dr.Add ("amount", ProcessingPlant.Instance.Amount);
			
			return Json.Serialize(dr);
		}


		// Reached for any unmatched path; the caller reports it as "Unimplemented".
		return null;
	}
	
	/// <summary>
	/// Funds is written unscaled through its property. The items and purchase lists are the live
	/// lists, not copies.
	/// </summary>
	public IDictionary Serialize() {
		Dictionary<string, object> d = new Dictionary<string, object>();
		d.Add("funds", Funds);
		d.Add("containers", Containers);
		d.Add("total", TotalGarbage);
		d.Add("items", _items);
		
		List<object> l = new List<object>();
		foreach (LocalVehicle v in _vehicles) {
			l.Add (v.Serialize());
		}
		d.Add ("vehicles", l);
		d.Add ("iap", _iaps);
		
		return d;
	}
	
	/// <summary>
	/// Missing number keys leave the matching value as GetDictInt returns it. A list key that is
	/// present replaces the whole list, and a missing one keeps the current list.
	/// </summary>
	public void Deserialize(IDictionary d) {
		Funds = SSTools.GetDictInt("funds", d);
		Containers = SSTools.GetDictInt("containers", d);
		TotalGarbage = SSTools.GetDictInt("total", d);
		if (d.Contains("vehicles")) {
			_vehicles.Clear();
			IList dd = d["vehicles"] as IList;
			foreach(object o in dd) {
				_vehicles.Add(new LocalVehicle(o as IList));
			}
		}
		if (d.Contains("items")) {
			_items.Clear();
			IList dd = d["items"] as IList;
			foreach(object o in dd) {
				// The double cast requires each element to be boxed as a long, or it throws.
				_items.Add((int)(long)o);
			}
		}
		if (d.Contains("iap")) {
			_iaps.Clear();
			IList dd = d["iap"] as IList;
			foreach(object o in dd) {
				_iaps.Add(o as string);
			}
		}
	}

	/// <summary>
	/// Adds a fresh vehicle with zeroed stats only when the id is not yet present, so ids stay
	/// unique.
	/// </summary>
	private void AddLocalVehicle(int id) {
		for (int i=0; i<_vehicles.Count; i++) {
			if (_vehicles[i]._id == id)
				return;
		}
		_vehicles.Add(new LocalVehicle(id, 0, 0 ,0));
	}
	
	private void RemoveLocalVehicle(int id) {
		for (int i=0; i<_vehicles.Count; i++) {
			if (_vehicles[i]._id == id) {
				_vehicles.RemoveAt(i);
				return;
			}
		}
	}

	
	private LocalVehicle GetLocalVehicle(int id) {
		for (int i=0; i<_vehicles.Count; i++) {
			if (_vehicles[i]._id == id)
				return _vehicles[i];
		}
		return null;
	}
	
	private bool IsItem(int id) {
		for (int i=0; i<_items.Count; i++) {
			if (_items[i] == id) {
				return true;
			}
		}
		return false;
	}
	
	private IList SerializeVehicles() {
		List<object> l = new List<object>();
		foreach (LocalVehicle v in _vehicles) {
			l.Add (v.Serialize());
		}
		return l;
	}

}

/// <summary>
/// Unpacks the reply dictionary's standard keys into properties and keeps the caller's context,
/// callback and, for failures, the originating request.
/// </summary>
public class APIResponse
{
	private IDictionary _dict;
	private string _status;
	private string _action;
	private string _error;
	private string _error_description;
	private object _data;
	private string _token;
	private object _context;
    private APIRequest _request;
    private APIManager._ResponseCallback _callback;

    /// <summary>
    /// The dictionary must not be null. A key whose value is not a string yields null for the
    /// string properties.
    /// </summary>
    public APIResponse(IDictionary dict, object context, APIManager._ResponseCallback callback = null, APIRequest req = null)
	{
        _request = req;
        _dict = dict;
		_context = context;
        _callback = callback;
		
		if (_dict.Contains("status")) {
			_status = _dict["status"] as string;
		}
		if (_dict.Contains("action")) {
			_action = _dict["action"] as string;
		}
		if (_dict.Contains("data")) {
			_data = _dict["data"];
		}
		if (_dict.Contains("error")) {
			_error = _dict["error"] as string;
		}
		if (_dict.Contains("errorLong")) {
			_error_description = _dict["errorLong"] as string;
		}
		if (_dict.Contains("token")) {
			_token = _dict["token"] as string;
		}
	}

    public APIRequest Request
    {
        get
        {
            return _request;
        }
    }

    public APIManager._ResponseCallback Callback
    {
        get
        {
            return _callback;
        }
	}
	
	public IDictionary Dict
	{
		get {
			return _dict;
		}
	}
	
	public string Action {
		get {
			return _action;
		}
	}
	
	public object Data
	{
		get {
			return _data;
		}
	}
	public string Error
	{
		get {
			return _error;
		}
	}
	
	public string ErrorDescription {
		get {
			return _error_description;
		}
	}
		
	public string Status
	{
		get {
			return _status;
		}
	}
	public string Token
	{
		get {
			return _token;
		}
	}
	public object Context
	{
		get {
			return _context;
		}
	}
	
	/// <summary>
	/// True only when status is exactly "ok", so replies whose status is "ok" but that carry an
	/// error such as errNoFunds still count as success.
	/// </summary>
	public bool IsResponseSuccess()
	{
		return (_status == "ok");
	}
}

/// <summary>
/// Keeps the path, the request dictionary and the post flag, which include any "dux" and "rc"
/// already stamped by the caller.
/// </summary>
public class APIRequest
{
    private IDictionary _data;
    private string _url;
    private bool _post;
    
    public APIRequest(string url, IDictionary data, bool post)
    {
        _url = url;
        _data = data;
        _post = post;
    }

    public string Url
    {
        get
        {
            return _url;
        }
    }

    public IDictionary Data
    {
        get
        {
            return _data;
        }
    }

    public bool Post
    {
        get
        {
            return _post;
        }
    }
}
