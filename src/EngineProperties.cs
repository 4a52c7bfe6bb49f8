/*
 * Describes one purchasable engine with its torque curve, gearing and fuel figures. Owned reads
 * and writes the local player's item list, treating ID 0 as always owned and changing only
 * positive IDs.
 */
using UnityEngine;

public class EngineProperties : MonoBehaviour
{
	public string Name;
	public string IAPId;
	public int ID = -1;
	public int Price;
	public float ShiftTime = 0.5f;
	public TorqueCurveData[] TorqueCurve;
	public float[] Gears;
	public float FinalDrive;
	public float FuelConsumption;
	public float Tank;

	public int UnlockValue { get { return 0; } } // should never be locked

	private LocalPlayer _local;
	public bool Owned {
		get {
			if (_local == null)
				_local = LocalPlayer.Instance();
			return ID == 0 || _local.IsItem(ID); }
		set {
			if (_local == null)
				_local = LocalPlayer.Instance();
			
			if (ID > 0) {
				if (value)
					_local.AddItem(ID);
				else
					_local.RemoveItem(ID);
			}
		}
	}
}
