/// <summary>
/// A job the game manager holds while one is running.
/// </summary>
public class Job
{
}
