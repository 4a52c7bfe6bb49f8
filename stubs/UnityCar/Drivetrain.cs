// Stand-in for UnityCar's Drivetrain (library not available here).
using UnityEngine;

/// <summary>
/// The gearbox settings and state of a vehicle; fields only, no physics. gearRatios lists the
/// reverse gears, one neutral (ratio 0), then the forward gears, as UnityCar lays them out; first,
/// neutral and firstReverse are the indexes read off that list.
/// </summary>
public class Drivetrain : MonoBehaviour
{
    public float[] gearRatios = new float[0];
    public int gear;
    public float velo;
    public bool canStall;
    public bool burnClutch;
    public FuelTank[] fuelTanks = new FuelTank[0];

    public int neutral
    {
        get
        {
            for (int i = 0; i < gearRatios.Length; i++)
            {
                if (gearRatios[i] == 0)
                    return i;
            }
            return 0;
        }
    }

    public int first
    {
        get { return neutral + 1; }
    }

    public int firstReverse
    {
        get { return neutral - 1; }
    }
}
