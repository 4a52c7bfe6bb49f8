/*
 * A depot building that checks once per second whether the player is above a collider tagged
 * DepotGround, and it also lets the game manager process the depot on the same tick. When that
 * inside flag or the door state changes, UpdateVehicleState swaps interior and exterior objects.
 * With the vehicle inside and the door closed, it isolates the cell: it disables the cell,
 * releases the neighbour cells, hides the other assets, and pauses the climate at a fixed time.
 * Otherwise it restores these.
 */
using UnityEngine;

public class IWDepot : IWAsset
{
    public Animator Door;
    public GameObject[] InternalObjects;
    public GameObject[] OutsideObjects;
    public NumberDisplay AmountDisplay;
    public NumberDisplay FundsDisplay;
    public DepotConfigurator DepConf;
    public LayerMask GroundLayer;
    public AudioSource DoorAudio;

    float _time;
    bool _vehicleInside;
    bool _doorOpen;
    /// <summary>
    /// Values of 1000 or more mean no climate time is saved. For example, entering saves 0.3;
    /// leaving sets the time back to 0.3 and returns the field to 1001.
    /// </summary>
    float _prevClimateTime=1001;


    public void OperateDoor(bool open)
    {
        Door.SetBool("Open", open);
        _doorOpen = open;
        DoorAudio.volume = LocalPlayer.Instance().SoundFxVolume;
        DoorAudio.Play();
        UpdateVehicleState();
    }

    protected void Update()
    {
        // _time starts at 0, so the first Update runs the check at once and then once a second.
        if (Time.time > _time)
        {
            (GameManager.Instance() as GTSGameManager).ProcessDepot(this);

            _time = Time.time + 1;

            var inside = false;
            // RaycastAll returns hits in no set order, so every hit is scanned for the tag instead
            // of only the first.
            var hits = Physics.RaycastAll(IWPlayer.Instance.Transf.position, Vector3.down);            
            foreach(var v in hits)
            {
                if (v.collider.tag == "DepotGround")
                {
                    inside = true;
                    break;
                }
            }

            // UpdateVehicleState runs only on a change, because it re-shows assets and pauses or
            // resumes the climate.
            if (_vehicleInside != inside)
            {
                _vehicleInside = inside;
                UpdateVehicleState();
            }
        }
    }


    public override void DeSerializeCustom(object custom)
    {
        // Drops any saved time before recomputing, so a loaded state does not restore a time from
        // before the load.
        _prevClimateTime = 1001;
        UpdateVehicleState();
    }


    void UpdateVehicleState()
    {
        foreach(var o in InternalObjects)
        {
            o.SetActive(_vehicleInside || _doorOpen);
        }

        foreach(var o in OutsideObjects)
        {
            o.SetActive(!_vehicleInside);
        }

        if (_vehicleInside||_doorOpen)
        {
            DepConf.SetProperties((GameManager.Instance() as GTSGameManager).GameData.DepotMods);
        }

        if (_vehicleInside&&!_doorOpen)
        {
            var cell = GetComponentInParent<IWCell>();
            if (cell != null)
            {
                cell.enabled = false;

                IWManager.Instance.HideDirectionArrows();

                if (cell.West != null)
                    IWManager.Instance.ReleaseCell(cell.West);
                if (cell.East != null)
                    IWManager.Instance.ReleaseCell(cell.East);
                if (cell.North != null)
                    IWManager.Instance.ReleaseCell(cell.North);
                if (cell.South != null)
                    IWManager.Instance.ReleaseCell(cell.South);
                
                foreach (var v in cell.Assets)
                {
                    if (v != this)
                        v.Show(false);
                }
            }

            _prevClimateTime = IWClimate.Instance.TimeOfDay;
            IWClimate.Instance.Pause();
            IWClimate.Instance.SetTime(0.5f);

        }
        else
        {
            // Restores only if a time was saved, then clears it, so repeated calls such as door
            // toggles do not reapply it.
            if (_prevClimateTime<1000)
            {
                IWClimate.Instance.SetTime(_prevClimateTime);
                IWClimate.Instance.Resume();
                _prevClimateTime = 1001;
            }
            var cell = GetComponentInParent<IWCell>();
            if (cell != null)
            {
                cell.enabled = true;
                foreach (var v in cell.Assets)
                {
                    // Only assets with the Closest draw distance are re-shown here.
                    if (v != this && v.DrawDistance == IWAssetDistance.Closest)
                        v.Show(true);
                }

            }
        }

        IWClimate.Instance.OnEffectChanged(0, !_vehicleInside);

        DepConf.PlayAudio(_vehicleInside);

        // Depot audio is heard only while the vehicle is inside, at the player's effects volume.
        if (_vehicleInside)
            DepConf.SetSoundVolume(LocalPlayer.Instance().SoundFxVolume);
        else
            DepConf.SetSoundVolume(0);
    }


}
