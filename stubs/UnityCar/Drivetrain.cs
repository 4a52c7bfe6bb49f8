// Stand-in for UnityCar's Drivetrain (library not available here): no physics model, the plainest
// driving, which speeds up, slows down and turns the vehicle's transform.
using UnityEngine;

/// <summary>
/// The gearbox settings and state of a vehicle. gearRatios lists the reverse gears, one neutral
/// (ratio 0), then the forward gears, as UnityCar lays them out; first, neutral and firstReverse are
/// the indexes read off that list. Each physics step the inputs (throttle, brake and handbrake 0 to
/// 1, steer -1 to 1) change the speed, the throttle pulling as the gear's ratio (reverse ratios are
/// negative, neutral's 0), and the transform moves along its heading and turns with the speed;
/// velo is the speed.
/// </summary>
public class Drivetrain : MonoBehaviour
{
    // Metres per second squared at full throttle in first; a gear pulls by its ratio to first's.
    const float ACCELERATION = 1.5f;
    const float TOP_SPEED = 25f;
    const float BRAKING = 8f;
    const float ROLLING = 0.3f;
    // Degrees turned per metre with full steering.
    const float TURNING = 3f;

    public float[] gearRatios = new float[0];
    public int gear;
    public float velo;
    public bool canStall;
    public bool burnClutch;
    public FuelTank[] fuelTanks = new FuelTank[0];

    public float throttle;
    public float brake;
    public float steer;
    public float handbrake;

    float _speed;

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

    void FixedUpdate()
    {
        float dt = Time.deltaTime;
        if (throttle > 0 && handbrake <= 0)
            _speed += throttle * ACCELERATION * gearRatios[gear] / gearRatios[first] * (1 - Mathf.Abs(_speed) / TOP_SPEED) * dt;
        _speed = Mathf.MoveTowards(_speed, 0, (Mathf.Max(brake, handbrake) * BRAKING + ROLLING) * dt);
        velo = Mathf.Abs(_speed);

        transform.rotation = Quaternion.AngleAxis(steer * TURNING * _speed * dt, Vector3.up) * transform.rotation;
        transform.position += transform.forward * _speed * dt;
    }
}
