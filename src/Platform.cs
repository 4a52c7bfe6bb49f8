/// <summary>
/// The store platform the profile introduces itself from.
/// </summary>
public enum Platform
{
    Android
}
