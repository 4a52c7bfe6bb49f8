/// <summary>
/// One point of an engine's torque curve: the torque in Nm at an engine speed in rpm.
/// </summary>
[System.Serializable]
public class TorqueCurveData
{
    public int rpm;
    public int torque;
}
