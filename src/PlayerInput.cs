/*
 * Abstract base for a vehicle's on-screen driving controls: subclasses supply analog input through
 * GetInput, while this class runs the indicator, horn and gear buttons. Button presses are turned
 * into calls on callbacks bound from outside, and gear changes flow back in through SetGearbox and
 * SetGear to redraw the gear UI. The manual layout shows a window of gear buttons that scrolls two
 * gears at a time, and Gears[5] is used as the reverse button. Update and a coroutine share
 * _clutchWarningTime to flash the current gear button while the clutch is burning.
 */
using System.Collections;
using UnityEngine;
using static SSTools;

public abstract class PlayerInput : MonoBehaviour {
	
	public GameObject DirLeft;
	public GameObject DirRight;
	public GameObject Horn;
	public GameObject[] Gearboxes;
	public GameObject[] Gears;
	public GameObject SemiautoDrive;
	public GameObject SemiautoReverse;
	
	protected Callback _doorsAction;
	protected Callback _DirLeftAction;
	protected Callback _DirRightAction;
	protected CallbackArg _HornAction;
	protected CallbackArg _GearboxAction;
	protected LocalPlayer _local;
	
	/// <summary>
	/// -1 until SetGear has stored a gear, so SetGear skips clearing an old button the first time.
	/// </summary>
	int _gear = -1;
	/// <summary>
	/// Zero-based index of the forward gear shown on Gears[0]; SetGear only moves it in steps of 2.
	/// </summary>
	int _uigearstart = 0;
	int _maxgears;
	Drivetrain _drivetrain;
	/// <summary>
	/// -1 means idle, a positive value is the time the warning will start, and 0 means the flashing
	/// coroutine is running.
	/// </summary>
	float _clutchWarningTime = -1;
	
	public abstract void GetInput(out float throttleInput, out float brakeInput, out float steerInput, out float handbrakeInput);
	
	public int Gear {
		get {
			return _gear;
		}
	}
	
	public CallbackArg GearboxAction {
		set {
			_GearboxAction = value;
		}
		get {
			return _GearboxAction;
		}
	}
	
	protected virtual void Start () {
		if(Horn != null) {
			UIEventListener.Get(Horn).onPress += OnHornPress;
		}
		_local = LocalPlayer.Instance();
	}
	
	protected virtual void Update() {
		
		// The warning is armed only above the first forward gear, and shows after one second of
		// continuous clutch burning. While the value is 0, neither branch runs, so only one flash
		// runs at a time.
		if(_drivetrain != null && _gear > _drivetrain.first && _drivetrain.burnClutch) {
			if(_clutchWarningTime == -1) {
				_clutchWarningTime = Time.time + 1;
			}else if(_clutchWarningTime > 0 && _clutchWarningTime < Time.time) {
				_clutchWarningTime = 0;
				StartCoroutine(ShowClutchWarning(_gear));
			}
		}else{
			_clutchWarningTime = -1;
		}
		
	}
	
	public virtual void Initialize() {
		
		UIHelper.Instance.AddWidget(DirLeft.GetComponent<UIWidget>(),true);
		UIHelper.Instance.AddWidget(DirRight.GetComponent<UIWidget>(),true);
		UIHelper.Instance.AddWidget(Horn.GetComponent<UIWidget>(),true);
		UIHelper.Instance.AddWidget(SemiautoDrive.GetComponent<UIWidget>(),true);
		UIHelper.Instance.AddWidget(SemiautoReverse.GetComponent<UIWidget>(),true);
		
		
		for(int i=0;i<Gears.Length;i++) {
			UIHelper.Instance.AddWidget(Gears[i].GetComponent<UIWidget>(),true);
		}
	}
	
	protected virtual void OnEnable() {
	}
	
	protected virtual void OnDisable() {
	}
	
	IEnumerator ShowClutchWarning(int gear) {
		// Example: first=2, gear=5 and _uigearstart=2 give gearidx 3 and button Gears[1].
		int gearidx = gear-_drivetrain.first;
		int uigear = gearidx - _uigearstart;
		UILabel lbl = Gears[uigear].GetComponentInChildren<UILabel>();
		
		// Ten 0.1 s blinks, stopped early if the gear changes; the extra 0.5 s wait delays
		// re-arming the warning.
		for(int i=0;i<10;i++) {
			if(_gear != gear) {
				_clutchWarningTime = -1;
				yield break;
			}
			lbl.color = ((i%2) == 1 ? Color.green : Color.red);
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.5f);
		_clutchWarningTime = -1;
	}
	
	private void OnHornPress(GameObject go, bool state) {
		if(_HornAction != null) {
			_HornAction(state);
		}
	}
	
	public virtual void BindCallbacks(Callback dirleft, Callback dirright, CallbackArg horn) {
		
		_DirLeftAction = dirleft;
		_DirRightAction = dirright;
		_HornAction = horn;
		
	}
	
	public void OnDrive() {
		
		if(_GearboxAction != null) {
			// The first element is false for the semi-automatic drive and reverse buttons, which
			// send a direction of 1 or -1. OnGear sends true with an actual gear number.
			_GearboxAction(new object[] {false, 1});
		}
	}
	
	public void OnReverse() {
		
		if(_GearboxAction != null) {
			_GearboxAction(new object[] {false, -1});
		}
	}
	
	public void OnGear() {
		Tag t = UIButton.current.GetComponent<Tag>();
		if(t != null && _GearboxAction != null) {
			// The tag holds a zero-based forward gear index written by UpdateGears. A negative tag
			// selects firstReverse; otherwise first is added, so tag 0 becomes the first forward
			// gear.
			if(t.IntValue < 0) {
				_GearboxAction(new object[] {true,_drivetrain.firstReverse});
			}else{
				_GearboxAction(new object[] {true,t.IntValue+_drivetrain.first});
			}
		}
	}
	
	public void SetGearbox(int box, Drivetrain drive) {
		
		_drivetrain = drive;
		
		// When there are no gearbox layouts, _maxgears is not recounted.
		if(Gearboxes == null) return;
		
		for(int i=0;i<Gearboxes.Length;i++) {
			if(Gearboxes[i] == null) continue;
			Gearboxes[i].SetActive((i == box));
		}
		
		_maxgears=0;
		// Only positive ratios count as forward gears, and this count limits how far the button
		// window can scroll.
		foreach(float r in drive.gearRatios) {
			if(r>0) {
				_maxgears++;
			}
		}
		
		if(box == 2) {
			UpdateGears(_drivetrain.first);
		}
		
	}
	
	public void SetGear(int gear) {
		
		if(_drivetrain == null)
			return;
		
		// Neutral leaves the current UI selection and _gear as they are.
		if(gear == _drivetrain.neutral)
			return;
		
		if(Gearboxes == null) return;
		
		if(Gearboxes[1].activeSelf) {
			if(gear != _drivetrain.firstReverse) {
				EnableGearObject(SemiautoDrive, true);
				EnableGearObject(SemiautoReverse, false);
				if(gear > _drivetrain.first) {
					// Labels are 1-based from the first forward gear: with first=2, gear 4 shows
					// "D3", and gear 2 shows "D".
					SemiautoDrive.GetComponentInChildren<UILabel>().text = "D" + (gear-_drivetrain.first+1);
				}else{
					SemiautoDrive.GetComponentInChildren<UILabel>().text = "D";
				}
			}else {
				EnableGearObject(SemiautoDrive, false);
				EnableGearObject(SemiautoReverse, true);
			}
			_gear = gear;
		}else if(Gearboxes[2].activeSelf) {
			// Computed against the window before any scrolling, so the previous button can be
			// cleared.
			int oldui = _gear-_drivetrain.first-_uigearstart;
			if(gear == _drivetrain.firstReverse) {
				if(_gear >= _drivetrain.first) {
					EnableGearObject(Gears[oldui],false);
				}
				_uigearstart=0;
				UpdateGears(_drivetrain.first);
				// Reverse resets the window to the first gears and lights only the reverse button.
				EnableGearObject(Gears[0], false);
				EnableGearObject(Gears[5], true);
				_gear = gear;
				return;
			}
			int gearidx = gear-_drivetrain.first;
			int uigear = gearidx-_uigearstart;
			
			// Gears below the first forward gear, other than firstReverse, are ignored here.
			if(gearidx < 0) return;
			
			if(uigear < 0) {
				uigear = 0;
				_uigearstart = 0;
				UpdateGears(gear);
			}
			// Gears are grouped in pairs. The window starts at pair startpair, and selecting a
			// gear in pair endpair scrolls it forward.
			int pair = gearidx/2;
			int startpair = _uigearstart/2;
			int endpair = startpair+2;
			
			if(_gear >= 0) {
				if(_gear == _drivetrain.firstReverse) {
					EnableGearObject(Gears[5],false);
				}else{
					EnableGearObject(Gears[oldui], false);
				}
			}
			
			
			_gear = gear;
			
			if(pair == endpair) {
				// Example with _maxgears=8 and the window at 0: gear index 4 is in pair 2, 0+5<8
				// holds, so the window moves to 2 and Gears[2] lights up.
				if(gearidx < _maxgears && (_uigearstart+5) < _maxgears) {
					_uigearstart+=2;
					UpdateGears(_gear);
				}
			}else if(pair == startpair && gearidx > 0 && _uigearstart > 0) {
				_uigearstart-=2;
				UpdateGears(_gear);
			}
			
			uigear = gearidx-_uigearstart;
			
			EnableGearObject(Gears[uigear], true);
			
			
		}else {
			_gear = gear;
		}
	}
	
	
	
	void UpdateGears(int gear) {
		
		// The selected gear's slot in the window; it is outside 0..4 when that gear is not
		// visible.
		int ui = gear-_drivetrain.first-_uigearstart;
		
		// The last element is skipped because it is the reverse button, which is handled after the
		// loop.
		for(int i=0;i<Gears.Length-1;i++) {
			
			GameObject gearo = Gears[i];
			UILabel lbl =  gearo.GetComponentInChildren<UILabel>();
			Tag tag = gearo.GetComponent<Tag>();
			// Slots past the last forward gear are blanked and lose their collider, so they cannot
			// be pressed.
			if(_uigearstart+i < _maxgears) {
				lbl.text = (_uigearstart+i+1).ToString();
				tag.IntValue = _uigearstart+i;
				
				EnableGearObject(gearo,(ui == i));
				gearo.GetComponent<Collider>().enabled = true;
			}else {
				lbl.text = string.Empty;
				tag.IntValue = 0;
				
				EnableGearObject(gearo,false);
				gearo.GetComponent<Collider>().enabled = false;
			}
			
			
		}
		EnableGearObject(Gears[5], gear == _drivetrain.firstReverse);
	}
	
	void EnableGearObject(GameObject go, bool enable) {
		// The selected look is a green label on the "Gear_Knob" sprite; the unselected look is a
		// white label on "Empty".
		go.GetComponentInChildren<UILabel>().color = (enable ? Color.green : Color.white);
		UIButton btn = go.GetComponent<UIButton>();
		btn.normalSprite = (enable ? "Gear_Knob" : "Empty");
		
	}
	
	public void ShowDirections(bool show) {
		if(DirRight) {
			DirRight.SetActive(show);
		}
		if(DirLeft) {
			DirLeft.SetActive(show);
		}
	}
	
	public void ShowHorn(bool show) {
		if(Horn) {
			Horn.SetActive(show);
		}
	}
	
	public void OnDirLeft() {
		if(_DirLeftAction != null) {
			_DirLeftAction();
		}
	}
	public void OnDirRight() {
		if(_DirRightAction != null) {
			_DirRightAction();
		}
	}
	
	public virtual void Show(bool show) {
		gameObject.SetActive(show);
	}
	
	public void SetDirLights(bool left, bool right, bool on) {
		// Hidden indicators are left unchanged. A side lights green only when both its flag and on
		// are true, and is white otherwise.
		if(DirLeft != null && DirLeft.activeSelf) {
			if(left) {
				if(on) {
					DirLeft.GetComponent<UISprite>().color = Color.green;
				
				}else{
					DirLeft.GetComponent<UISprite>().color = Color.white;
				}
			}else {
				DirLeft.GetComponent<UISprite>().color = Color.white;
			}
		}
		if(DirRight != null && DirRight.activeSelf) {
			if(right) {
				if(on) {
					DirRight.GetComponent<UISprite>().color = Color.green;
				}else{
					DirRight.GetComponent<UISprite>().color = Color.white;
				}
			}else {
				DirRight.GetComponent<UISprite>().color = Color.white;
			}
		}
	}
	
}
