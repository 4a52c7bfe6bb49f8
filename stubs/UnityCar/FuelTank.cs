// Stand-in for UnityCar's FuelTank (library not available here).
using UnityEngine;

public class FuelTank : MonoBehaviour
{
    public float tankCapacity;
    public float currentFuel;
}
