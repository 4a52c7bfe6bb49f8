/*
 * Reads throttle, brake and steering from gamepad axes, and fires the turn-signal and horn
 * callbacks from button presses.
 */
using UnityEngine;

public class GamepadPlayerInput : PlayerInput {
	bool _brake;
	bool _throttle;


	public override void GetInput(out float throttleInput, out float brakeInput,
	                              out float steerInput, out float handbrakeInput) {
		throttleInput = 0;
		steerInput = 0;
		brakeInput = 0;
		handbrakeInput = 0;

		// use axis which goes from 1 to -1
		float a = Input.GetAxisRaw("ThrottleAxis");

		// Once the axis passes 0.1 in either direction, _throttle stays set for the rest of the
		// component's life; until then, throttle stays at zero.
		if (Mathf.Abs(a) > 0.1f)
			_throttle = true;

		// Maps the axis from the range -1..1 to 0..1; for example, -1 gives 0, 0 gives 0.5 and 1
		// gives 1.
		a += 1;

		if (_throttle) {
			throttleInput = Mathf.Lerp(0, 1, a / 2f);
		}

		a = Input.GetAxisRaw("BrakeAxis");

		if (Mathf.Abs(a) > 0.1f)
			_brake = true;
		
		a += 1;
		
		if (_brake) {
			brakeInput = Mathf.Lerp(0, 1, a / 2f);
		}

		steerInput += Input.GetAxisRaw("SteeringAxis");
		
		// Acts as a dead zone: steering below 0.2 in either direction is dropped to zero.
		if (Mathf.Abs(steerInput) < 0.2f)
			steerInput = 0;
	}

	public override void BindCallbacks(SSTools.Callback dirleft, SSTools.Callback dirright, SSTools.CallbackArg horn)
	{
		base.BindCallbacks (dirleft, dirright, horn);
	}

	protected override void Update()
	{
		base.Update ();
		
		if (Input.GetButtonDown("DirLeft")) {
			_DirLeftAction();
		}
		if (Input.GetButtonDown("DirRight")) {
			_DirRightAction();
		}
		if (Input.GetButtonDown("Horn")) {
			_HornAction(true);
		}
		if (Input.GetButtonUp("Horn")) {
			_HornAction(false);
		}

	}
}
