using UnityEngine;

public class DepotDoorHelper : MonoBehaviour {
	private IWDepot _depot;

	void Start () {
		// Looked up once at Start; the door events below do not use it.
		_depot = GetComponentInParent<IWDepot>();
	}

	void OnDoorClosed() {
	}
	
	void OnDoorOpen() {
	}
}
