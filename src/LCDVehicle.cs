/*
 * Shows a vehicle's name, peak power and peak torque with their RPMs, its gear count, container
 * count and mileage on labels, or shows dashes and blanks when either argument is missing. The
 * Drivetrain is only checked for presence and is never read.
 */
using UnityEngine;

public class LCDVehicle : MonoBehaviour
{
    public UILabel VehicleName;
    public UILabel EnginePower;
    public UILabel Property1;
    public UILabel Property2;
    public UILabel Property3;
    public UILabel Mileage;

    public void SetVehicle(VehicleProperties vp, Drivetrain drive)
    {
        if (vp && drive)
        {
            VehicleName.text = vp.Name;
            int power, torque, rpm;
            TorqueCurveData[] data = vp.GetTorqueCurve();
            // rpm is shared: this call sets it for the power label, then GetMaxTorque overwrites
            // it for the torque label, so the order of the label writes matters.
            EngineData.GetMaxPower(data, out power, out rpm, 100);
            EnginePower.text = power.ToString() + "HP @ " + rpm.ToString() + "RPM";
            EngineData.GetMaxTorque(data, out torque, out rpm, 100);
            Property1.text = torque.ToString() + "Nm @ " + rpm.ToString() + "RPM";
            // Counts Gears.Length minus 2, the same rule the upgrade LCD uses.
            Property2.text = (vp.GetGears().Length - 2).ToString() + " gears";
            Property3.text = vp.Containers.ToString() + (vp.Containers == 1 ? " container" : " containers");
            // The stored Mileage is divided by 1000 before the "km" suffix is added.
            Mileage.text = (vp.Mileage / 1000).ToString() + " km";
        }
        else
        {
            VehicleName.text = "-";
            EnginePower.text = "-hp";
            Property1.text = string.Empty;
            Property2.text = string.Empty;
            Property3.text = string.Empty;
            Mileage.text = "-km";
        }
    }
}
