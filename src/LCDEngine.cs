using UnityEngine;

/// <summary>
/// Displays the current properties in a user readable format
/// </summary>
public class LCDEngine : MonoBehaviour
{
    /// <summary>
    /// UI Text labels
    /// </summary>
    public UILabel Name, Power, Torque, ShiftTime, FuelConsumption, TankSize;

    /// <summary>
    /// Set all the properties in the LCD to the current vehicle
    /// </summary>
    /// <param name="ep"></param>
    public void SetEngine(EngineProperties ep)
    {
        if (ep)
        {
            Name.text = ep.Name;
            // The power figure is in HP, from GetMaxPower.
            Power.text = GetMaxPower(ep).ToString() + "HP";
            Torque.text = GetMaxTorque(ep).ToString() + "Nm";
            ShiftTime.text = "Shift time " + ep.ShiftTime.ToString() + "s";
            FuelConsumption.text = ep.FuelConsumption.ToString() + " L/100km";
            TankSize.text = "Tank " + ep.Tank.ToString() + "L";
        }
        else
        {
            Name.text = "-";
            Power.text = "-HP";
            Torque.text = "-Nm";
            ShiftTime.text = "Shift time -s";
            FuelConsumption.text = "-L/100km";
            TankSize.text = "Tank -L";
        }
    }

    /// <summary>
    /// Returns the max power of the vehicle in HP
    /// 
    /// Power curve (Kw) = (Torque (NM) * Engine Speed (RPM)) / 9548.8
    /// </summary>
    /// <param name="ep"></param>
    /// <returns></returns>
    public static int GetMaxPower(EngineProperties ep)
    {
        int maxpower = 0;
        foreach (var td in ep.TorqueCurve)
        {
            // kW from torque in Nm and rpm; e.g. 2000 Nm at 1200 rpm gives about 251 kW.
            int power = Mathf.RoundToInt((td.torque * td.rpm) / 9548.8f);
            if (power > maxpower)
            {
                maxpower = power;
            }
        }

        // kW to HP; e.g. 251 kW gives 341 HP. The peak is rounded in kW before converting.
        return Mathf.RoundToInt(maxpower * 1.359f);
    }

    /// <summary>
    /// Gets the max torque of the vehicle
    /// </summary>
    public static int GetMaxTorque(EngineProperties ep)
    {
        // An empty torque curve returns 0, as GetMaxPower also does.
        int maxtorque = 0;
        foreach (var td in ep.TorqueCurve)
        {
            if (td.torque > maxtorque)
            {
                maxtorque = td.torque;
            }
        }

        return maxtorque;
    }
}
