/*
 * Fills three labels that describe one vehicle upgrade: its name, a comma-separated summary of
 * what it changes, and the upgrade it depends on. Set blanks all three when no upgrade is given.
 * GetDescription builds the summary from whichever engine, gearbox and fuel tank parts the upgrade
 * carries, and uses the vehicle's own engine as the base for the fuel percentage.
 */
using UnityEngine;

public class LCDUpgrade : MonoBehaviour
{
    public UILabel Property1;
    public UILabel Property2;
    public UILabel Property3;

    public void Set(UpgradeProperties p, VehicleProperties vp)
    {
        // Unity's object truth test treats a missing or destroyed UpgradeProperties as false, so
        // both cases blank the labels.
        if (p)
        {
            Property1.text = p.Name;
            Property2.text = GetDescription(p, vp);
            if (p.DependsOn != null)
            {
                Property3.text = "Requires '" + p.DependsOn.Name + "'";
            }
            else
            {
                Property3.text = string.Empty;
            }
        }
        else
        {
            Property1.text = string.Empty;
            Property2.text = string.Empty;
            Property3.text = string.Empty;
        }
    }

    private string GetDescription(UpgradeProperties p, VehicleProperties vp)
    {
        string desc = string.Empty;

        if (p.Engine != null)
        {
            if (p.Engine.TorqueCurve != null && p.Engine.TorqueCurve.Length > 0)
            {
                int rpm;
                int power;
                EngineData.GetMaxPower(p.Engine.TorqueCurve, out power, out rpm, -1);
                // Only a positive power gets an explicit "+"; a negative value prints its own
                // minus sign, and zero prints with no sign.
                if (power > 0)
                {
                    desc += "+";
                }
                desc += power.ToString() + " HP";
                desc += " @" + rpm.ToString() + "RPM";
            }
            if (p.Engine.FuelConsumption != 0)
            {
                if (desc.Length > 0)
                {
                    desc += ", ";
                }
                // The sign is written separately and the percentage is made absolute, so the sign
                // appears only once. For example, an upgrade value of -2 against a vehicle value
                // of 10 gives -20, shown as "-20% fuel consumption". This needs vp and vp.Engine
                // to be non-null, with a non-zero FuelConsumption.
                if (p.Engine.FuelConsumption > 0)
                {
                    desc += "+";
                }
                else
                {
                    desc += "-";
                }
                desc += Mathf.Abs(Mathf.RoundToInt(p.Engine.FuelConsumption * 100 / vp.Engine.FuelConsumption)).ToString();
                desc += "% fuel consumption";
            }
        }

        if (p.Gearbox != null)
        {
            // The count shown is Gears.Length minus 2, and only when it is positive; for example,
            // 8 entries give "6 gears".
            if (p.Gearbox.Gears.Length > 2)
            {
                if (desc.Length > 0)
                {
                    desc += ", ";
                }
                desc += (p.Gearbox.Gears.Length - 2).ToString() + " gears";
            }
            if (desc.Length > 0)
            {
                desc += ", ";
            }
            // Final drive and shift time are added for every gearbox part, even when the gear
            // count was skipped.
            desc += p.Gearbox.FinalDrive.ToString() + " final drive, " + p.Gearbox.ShiftTime.ToString() + " shift time";            
        }

        if (p.FuelTank != 0)
        {
            if (desc.Length > 0)
            {
                desc += ", ";
            }
            desc += "+" + p.FuelTank.ToString() + "L";
        }

        return desc;
    }
}
