/*
 * Trigger zone at a depot that reacts when the player's vehicle enters or leaves. A bay trigger
 * toggles the unload controls, and any other trigger opens and closes the depot door.
 */
using UnityEngine;



public class ProcessingPlantHelper : MonoBehaviour {
	
	public bool BayTrigger;
	
	private IWDepot _depot;
	/// <summary>
	/// Number of player trigger colliders currently inside; it drives the first-entry and last-exit
	/// actions.
	/// </summary>
	private int _count;
	private GTSGameManager _ggm;
	
	// Use this for initialization
	void Start () {
		_depot = GetComponentInParent<IWDepot>();
	}
	
	protected GTSGameManager GGM {
		get {
			if(_ggm == null) {
				_ggm = GameManager.Instance() as GTSGameManager;
			}
			return _ggm;
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if(other.tag != "IWTrigger") return;
		
		IWPlayer player = other.GetComponentInParent<IWPlayer>();
		
		if(player) {
			if(_count == 0) {
				if(BayTrigger) {
					// Unloading is offered only when the player faces within 40 degrees of the
					// bay's forward direction and carries garbage.
					float ang = Vector3.Angle(transform.forward, IWPlayer.Instance.Transf.forward);
					if(ang < 40) {
						VehicleProperties vp = GGM.GameData.GetVehicle(GGM.Local.VehicleID);
						if(vp.Garbage > 0) {
							GGM.EnableUnloadControls(true);
						}
					}
				}else {
					
					_depot.OperateDoor(true);
				}
			}
			_count++;
		}
	}
	
	void OnTriggerExit(Collider other) {
		if(other.tag != "IWTrigger") return;
		IWPlayer player = other.GetComponentInParent<IWPlayer>();
		if(player) {
			_count--;
			if(_count == 0) {
				if(BayTrigger) {
					GGM.EnableUnloadControls(false);
				}else {	
					_depot.OperateDoor(false);
				}
			}
		}
	}
	
	void OnEnable() {
		// Restarts the count, since exits are not received while the object is disabled.
		_count = 0;
	}
}
