// Stand-in for UnityCar's Axles (library not available here).
using UnityEngine;

/// <summary>
/// Holds a vehicle's axles and wheels in UnityCar; the project only looks it up.
/// </summary>
public class Axles : MonoBehaviour
{
}
