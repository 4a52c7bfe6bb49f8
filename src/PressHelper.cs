/*
 * Passes PressDone and PressGrabbed on to the VehicleInputManager found in the parent objects.
 */
using UnityEngine;

public class PressHelper : MonoBehaviour {
	
	private VehicleInputManager _vim;
	
	// Use this for initialization
	void Start () {
		_vim = GetComponentInParent<VehicleInputManager>();
	}
	
	void PressDone() {
		_vim.OnPressDone();
	}
	
	void PressGrabbed() {
		_vim.OnPressGrabbed();
	}
}
