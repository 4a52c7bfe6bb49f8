/*
 * A trash container asset. The game manager decides its visibility, and Show only shows it while
 * that decision holds. Awake records each trash bag's starting local pose, and ResetContainer uses
 * it to put the container, lid and bags back as kinematic objects. The trigger counts
 * player-vehicle colliders: the first entry makes this the static current container and calls
 * OnTrash(this, true). The last exit calls OnTrash(this, false) only if this is still current.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class IWTrashContainer : IWAsset
{
    public int Number;
    public GameObject Effect;

    public Transform Container;
    public Transform TrashLocation;
    public Rigidbody ContainerLid;
    public Rigidbody[] TrashBags;
    public Transform TrashParent;

    public GameObject Flys;

    /// <summary>
    /// Gate on visibility. Show makes the container visible only when the caller asks for it and
    /// this flag is true.
    /// </summary>
    protected bool _visible = false;
    protected int _count = 0;
    protected GTSGameManager _ggm;

    protected Vector3[] _trashPositions;
    protected Quaternion[] _trashRotations;

    public static IWTrashContainer current;

    /// <summary>
    /// Chance of flies on load. It can only be written through FlyProbability, and ResetContainer
    /// returns it to 0.1.
    /// </summary>
    protected float _flyprobability = 0.1f;
    public float FlyProbability
    {
        set
        {
            _flyprobability = value;
        }
    }

    public bool Flies
    {
        get
        {
            return Flys.activeSelf;
        }
    }

    public void Awake()
    {
        // These arrays are parallel to TrashBags by index, and ResetContainer depends on the bag
        // order staying the same.
        _trashPositions = new Vector3[TrashBags.Length];
        _trashRotations = new Quaternion[TrashBags.Length];
        for (var i = 0; i < TrashBags.Length; i++)
        {
            _trashPositions[i] = TrashBags[i].transform.localPosition;
            _trashRotations[i] = TrashBags[i].transform.localRotation;
        }
    }

    public GTSGameManager GGM
    {
        get
        {
            if (_ggm == null)
                _ggm = GameManager.Instance() as GTSGameManager;
            return _ggm;
        }
    }

    public override void Show(bool visible)
    {
        // For example, Show(true) with _visible false still calls base.Show(false).
        base.Show(visible && _visible);
    }

    public override void DeSerializeCustom(object custom)
    {
        if (custom!=null)
        {
            var l = custom as IList;
            // The element must be a boxed long, because unboxing any other numeric type throws.
            Number = (int) (long) l[0];
        }

        _visible = GGM.IsContainerVisible(this);
        _count = 0;
        Effect.SetActive(true);
        // Random.value lies between 0 and 1, so at 0.1 roughly one load in ten shows flies.
        Flys.SetActive(Random.value <= _flyprobability);
    }

    public override object SerializeCustom()
    {
        return new List<int>() { Number };
    }

    public void Initialize()
    {
        // The flag is set first so that Show(true) passes the visibility gate.
        _visible = true;
        Show(true);
        Effect.SetActive(_visible);
        ResetContainer();
    }

    public void ResetContainer()
    {
        Flys.SetActive(false);
        _flyprobability = 0.1f;
        ContainerLid.isKinematic = true;
        // Puts the container back under this object with its stored pose, undoing any reparenting
        // during play.
        Container.parent = transform;
        Container.localPosition = TrashLocation.localPosition;
        Container.localRotation = TrashLocation.localRotation;

        for (var i = 0; i < TrashBags.Length; i++)
        {
            // Each bag returns under TrashParent, frozen at its recorded pose with its collider
            // on.
            TrashBags[i].transform.parent = TrashParent;
            TrashBags[i].isKinematic = true;
            TrashBags[i].transform.localPosition = _trashPositions[i];
            TrashBags[i].transform.localRotation = _trashRotations[i];
            TrashBags[i].GetComponent<Collider>().enabled = true;
        }
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.tag != "IWTrigger")
            return;

        var vim = other.GetComponentInParent<VehicleInputManager>();
        if (vim != null)
        {
            if (_count == 0)
            {
                // current changes only on the first collider entry, so a vehicle with several
                // colliders triggers OnTrash once.
                current = this;
                GGM.OnTrash(this,true);
            }
            _count++;
        }
    }

    /// <summary>
    /// On the last collider exit, current is cleared unless another container set it since.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if (other.tag != "IWTrigger")
            return;

        var vim = other.GetComponentInParent<VehicleInputManager>();
        if (vim != null)
        {
            _count--;
            // current is cleared only if no other container has become current since this one was
            // entered.
            if (_count == 0 && current == this)
            {
                current = null;
                GGM.OnTrash(this,false);
            }
        }
    }
}
