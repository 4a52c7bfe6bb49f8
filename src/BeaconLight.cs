/*
 * Pulses a beacon's material intensity and light between a base level and one unit above it while
 * active, and resets both to the base level when turned off.
 */
using UnityEngine;

public class BeaconLight : MonoBehaviour {

	public Material BeaconMat;
	public Light Beacon;
	public float InitialIntensity = 0.01f;
	
	private float _startValue;
	private float _intensityValue;
	private bool _onphase;
	private bool _active;
	
	private float _phaseTime;
	
	void Awake()
	{
		_startValue = InitialIntensity;
		_intensityValue = InitialIntensity;

		BeaconMat.SetFloat("_Intensity", _startValue);
		Beacon.intensity = _startValue;
		Beacon.enabled = false;
	}
	
	public bool IsActive
	{
		get {
			return _active;
		}
	}
	
	public void SetFirstPersonCamera(bool set)
	{
		if (Beacon) {
			if (!set) {
				// Layer 11 is added to the light's culling mask when the flag is false and removed
				// when it is true.
				Beacon.cullingMask = Beacon.cullingMask | 1 << 11;
			} else {
				Beacon.cullingMask = Beacon.cullingMask & ~(1 << 11);
			}

		}
	}
	
	void Update () 
	{
		if (!_active)
			return;
		
		// Intensity rises or falls at 5 per second, so each sweep takes about 0.2 seconds, then
		// holds 0.2 seconds at each end before reversing.
		if (_onphase) {
			if (_phaseTime < Time.time) {
				if (_intensityValue < _startValue + 1) {
					_intensityValue += Time.deltaTime * 5;
					if (BeaconMat != null && _active) {
						BeaconMat.SetFloat("_Intensity", _intensityValue);
					}
				} else {
					_onphase = false;
					_phaseTime = Time.time + 0.2f;
				}
			}
		} else {
			if (_phaseTime < Time.time) {
				if (_intensityValue > _startValue) {
					_intensityValue -= Time.deltaTime * 5;
					if (BeaconMat != null && _active) {
						BeaconMat.SetFloat("_Intensity", _intensityValue);
					}
				} else {
					_onphase = true;
					_phaseTime = Time.time + 0.2f;					
				}
			}
		}
		
		// The light runs at twice the material value, so it ranges from twice the base level to
		// twice the peak.
		Beacon.intensity = _intensityValue*2;
	}
	
	/// <summary>
	/// Turning off restores the base intensity on the material and the light and disables the
	/// light; the pulse resumes from its current phase when turned on again.
	/// </summary>
	public void Activate(bool active)
	{
		_active = active;
		
		if (!_active) {
			BeaconMat.SetFloat("_Intensity", _startValue);
			Beacon.intensity = _startValue;
		}
		Beacon.enabled = active;
	}
}
