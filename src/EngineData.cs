using UnityEngine;

[CreateAssetMenu]
public class EngineData : ScriptableObject {
	public string Name;
	public float FuelConsumption;
	[SerializeField,HideInInspector]
	public TorqueCurveData[] TorqueCurve;

	public int GetTorqueAtRpm(int rpm) {
		return GetTorqueAtRpm(rpm, TorqueCurve);
	}

	// force it to be static, only other way to ensure we don't accidentally overwrite data in a running engine
	public static int GetTorqueAtRpm(int rpm, TorqueCurveData[] TorqueCurve) {
		if (TorqueCurve == null || TorqueCurve.Length == 0)
			return 0;

		// always there's an entry for 0, rev range starts at 500, the rest we need to interpolate would be from 1000-10000rpm.
		// so we should have no more than 20 entries, a map from 0-9.999 rpm would be crude but the lookup should be very fast.
		// so to shorten the table I just do linear search and interpolate a value.
		int ub = -1;
		int lb = -1;

		for (int i = 0; i < TorqueCurve.Length; i++) {
			if (rpm <= TorqueCurve[i].rpm) {
				ub = i;
				lb = i-1;
				break;
			}
		}

		// if our 1st curve data entry is an arbitrary value, we lerp from 0-1st entry first
		if (ub == 0)
			return Mathf.RoundToInt(Mathf.Lerp(0, TorqueCurve[0].torque, 1-((TorqueCurve[0].rpm - rpm) / (float)TorqueCurve[0].rpm)));

		// it's beyond, fade the last value out towards 10000rpm
		if (ub == -1)
			return Mathf.RoundToInt(Mathf.Lerp(0, TorqueCurve[TorqueCurve.Length-1].torque, (10000 - rpm) / (float)(10000 - TorqueCurve[TorqueCurve.Length-1].rpm)));

		// Linear blend between the two bracketing entries, e.g. 100@1000 and 200@2000 give 150 at
		// 1500.
		return Mathf.RoundToInt(Mathf.Lerp(TorqueCurve[lb].torque, TorqueCurve[ub].torque, (TorqueCurve[lb].rpm - rpm) / (float)(TorqueCurve[lb].rpm - TorqueCurve[ub].rpm)));
	}

	// 9548.8 is 1rpm in kw per second
	// if step is -1 it just uses the configured values, else it also interpolates all steps
	public static void GetMaxPower(TorqueCurveData[] data, out int max, out int rpm, int step = -1) {
		max = 0;
		rpm = 0;

		// -1 checks only the curve points; any other step samples from step up to the last rpm.
		if (step == -1) {
			foreach (TorqueCurveData d in data) {
				int power = Mathf.RoundToInt(d.torque * d.rpm / 9548.8f);
				if (power >= max) {
					max = power;
					rpm = d.rpm;
				}
			}
			// best guess
			max = Mathf.RoundToInt(max * 1.359f);
		} else {
			// A step of 0 never advances and loops forever.
			for (int i = step; i < data[data.Length-1].rpm + step; i += step) {
				int power = Mathf.RoundToInt(GetTorqueAtRpm(i, data) * i / 9548.8f);
				if (power >= max) {
					max = power;
					rpm = i;
				}
			}
			// best guess
			max = Mathf.RoundToInt(max * 1.359f);
		}
	}

	public static void GetMaxTorque(TorqueCurveData[] data, out int max, out int rpm, int step = -1) {
		max = 0;
		rpm = 0;

		if (step == -1) {
			foreach (TorqueCurveData d in data) {
				int torque = d.torque;
				if (torque >= max) {
					max = torque;
					rpm = d.rpm;
				}
			}
		} else {
			for (int i = step; i < data[data.Length-1].rpm + step; i += step) {
				int torque = GetTorqueAtRpm(i, data);
				if (torque >= max) {
					max = torque;
					rpm = i;
				}
			}
		}
	}
}
