using UnityEngine;

/// <summary>
/// Garage sheet
/// 
/// Handles all changes to the garage iteself
/// </summary>
public class GarageSheet : GTSMenuSheet
{
    /// <summary>
    /// The LCD containing the vehicle properties (for quick assess)
    /// </summary>
    public LCDVehicle LCD;
    /// <summary>
    /// Reference to the "Vehicles" page
    /// </summary>
    public MenuSheet VehiclesSheet;
    /// <summary>
    /// Reference to the "Upgrades" page
    /// </summary>
    public MenuSheet Upgrades;
    /// <summary>
    /// Reference to the "Wheels" page
    /// </summary>
    public WheelsSheet Wheels;
    /// <summary>
    /// Reference to the "Paints" page
    /// </summary>
    public PaintsSheet Paints;
    /// <summary>
    /// Reference to the "Hydraulics" page
    /// </summary>
    public MenuSheet Hydraulics;
    public CompactorsSheet Compactors;
    /// <summary>
    /// Reference to the "Accessories" page
    /// </summary>
    public AccessoriesSheet Accessories;
    /// <summary>
    /// The point in the menu where the Currently selected vehicle will be spawned
    /// </summary>
    public Transform VehicleSpawnLocation;
    /// <summary>
    /// Animation that runs as you move from the GarageSheet to the Wheels page
    /// </summary>
    public CameraPathAnimator ToWheelsAnim;
    /// <summary>
    /// Animation that runs as you move from the GarageSheet to the Accessories page
    /// </summary>
    public CameraPathAnimator ToAccessoriesAnim;
    public CameraPathAnimator ToCompactorsAnim;
    /// <summary>
    /// Currently spawned vehicle instance in the menu
    /// </summary>
    private GameObject _activeVehicle;
    /// <summary>
    /// Currently spawned vehicle id locally
    /// </summary>
    private int _spawnedid = -1;


    /// <summary>
    /// Spawns the vehicle required, removes the old one if necasary.
    /// 
    /// Disables the vehicle's input manager and hides its exterior and interior objects.
    /// 
    /// Sets the properties of the newly spawned vehicle
    /// </summary>
    /// <param name="id"></param>
    public void SpawnVehicle(int id)
    {
        // Asking for the already spawned id does nothing, even when that id had no vehicle data.
        if(_spawnedid == id)
        {
            return;
        }

        if (_activeVehicle)
        {
            Object.DestroyObject(_activeVehicle);
        }
        _activeVehicle = null;

        VehicleProperties p = _data.GetVehicle(id);
        // The id is recorded before the null check, so an unknown id is not retried on the next
        // call.
        _spawnedid = id;

        if (p == null)
        {
            return;
        }

        _activeVehicle = Instantiate(p.Prefab, VehicleSpawnLocation.position, VehicleSpawnLocation.rotation);

        // Turn off any control of the car
        VehicleInputManager vim = _activeVehicle.GetComponent<VehicleInputManager>();
        vim.enabled = false;

        foreach(GameObject g in vim.ExteriorObjects)
        {
            g.SetActive(false);
        }

        foreach(GameObject g in vim.InteriorObjects)
        {
            g.SetActive(false);
        }

        Drivetrain drivetrain = _activeVehicle.GetComponent<Drivetrain>();
        drivetrain.canStall = true;

        SetProperties(p);
    }

    public void OnVehicles()
    {
        _manager.ActivateSheet(VehiclesSheet, false, 0.6f);
    }

    public void OnHydraulics()
    {
        _manager.ActivateSheet(Hydraulics, false, 0.6f);
    }

    public void OnCompactors()
    {

        // Uses the spawned vehicle; _activeVehicle must not be null when this button is pressed.
        Compactors.VIM = _activeVehicle.GetComponent<VehicleInputManager>();
        if (_manager.ActivateSheet(Compactors, false, ToCompactorsAnim.animationDuration))
        {
            ToCompactorsAnim.PlayForward();
        }
    }
    public void OnPowertrain()
    {
        _manager.ActivateSheet(Upgrades, false, 0.6f);
    }

    /// <summary>
    /// Running the animator towards the Wheels page, selecting the wheel sheet, and passing it a reference
    /// to the VehicleInputManager of the currently spawned vehicle
    /// </summary>
    public void OnWheels()
    {
        Wheels.VIM = _activeVehicle.GetComponent<VehicleInputManager>();
        if (_manager.ActivateSheet(Wheels, false, ToWheelsAnim.animationDuration))
        {
            ToWheelsAnim.PlayForward();
        }
    }

    public void OnPaints()
    {
        Paints.VIM = _activeVehicle.GetComponent<VehicleInputManager>();
        _manager.ActivateSheet(Paints, false, 1.0f);
    }

    public void OnAccessories()
    {
        Accessories.VIM = _activeVehicle.GetComponent<VehicleInputManager>();
        if (_manager.ActivateSheet(Accessories, false, ToAccessoriesAnim.animationDuration))
        {
            ToAccessoriesAnim.PlayForward();
        }
    }

    /// <summary>
    /// Resets the menu vehicle properties to the stored properties of the spawned vehicle.
    /// </summary>
    public void ResetProperties()
    {
        VehicleProperties p = _data.GetVehicle(_spawnedid);
        SetProperties(p);
    }

    /// <summary>
    /// Applies the given properties to the currently spawned vehicle and the LCD
    /// </summary>
    /// <param name="vp"></param>
    private void SetProperties(VehicleProperties vp)
    {
        if (_activeVehicle == null)
        {
            return;
        }

        if (vp == null)
        {
            return;
        }

        Drivetrain d = _activeVehicle.GetComponent<Drivetrain>();
        VehicleInputManager vi = _activeVehicle.GetComponent<VehicleInputManager>();
        vi.SetProperties(vp, false);

        if (LCD)
        {
            LCD.SetVehicle(vp, d);
        }
    }

    /// <summary>
    /// Spawns the last selected vehicle
    /// </summary>
    public override void OnFadeInStarted()
    {
        base.OnFadeInStarted();


        SpawnVehicle(_local.VehicleID);

        // Fetched by _spawnedid so properties are reapplied even when SpawnVehicle returned early
        // for the same id.
        VehicleProperties vp = _data.GetVehicle(_spawnedid);
        if (_activeVehicle != null && vp != null)
        {
            SetProperties(vp);
        }
    }

    public void WashVehicle()
    {
        VehicleInputManager vim = _activeVehicle.GetComponent<VehicleInputManager>();
        VehicleProperties vp = _data.GetVehicle(_spawnedid);

        // The stored properties and the live vehicle are both set so the wash stays after a
        // respawn.
        vp.Dirt = 1;
        vim.Dirt = 1;
    }


}
