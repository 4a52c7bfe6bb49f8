/// <summary>
/// The gearbox chosen in the controls; the value is the box PlayerInput.SetGearbox shows. eNone has
/// no toggle of its own and falls back to eAutomatic.
/// </summary>
public enum GearboxType
{
    eNone,
    eAutomatic,
    eManual
}
