using UnityEngine;

/// <summary>
/// Game manager of a driving scene: spawns the local vehicle from its prefab at the spawn point and
/// hears the world's stations.
/// </summary>
public class CarGameManager : GameManager
{
  public Camera MainCamera;
  /// <summary>
  /// The vehicle to spawn; -1 once it is spawned.
  /// </summary>
  public int LocalTestVehicle = 0;
  protected GameObject _localVehicle;

  /// <summary>
  /// Where the vehicle appears: the manager's own place unless a subclass knows better.
  /// </summary>
  protected virtual Transform GetSpawnPoint(int vehicleid)
  {
    return transform;
  }

  protected virtual void SpawnLocalVehicle(int vehicleID)
  {
    VehicleProperties vp = GameData.GetVehicle(vehicleID);
    Transform sp = GetSpawnPoint(vehicleID);
    _localVehicle = Instantiate(vp.Prefab, sp.position, sp.rotation) as GameObject;
    _localPlayer = _localVehicle;
  }

  public virtual void OnFuelStation(bool entered)
  {
  }

  public virtual void OnTollGate(bool entered, IWTollGate tg)
  {
  }

  /// <summary>
  /// The waypoint the player's vehicle drives by, for the traffic.
  /// </summary>
  public virtual TrafficWaypoint GetPlayerVehicleWaypoint()
  {
    return null;
  }
}
