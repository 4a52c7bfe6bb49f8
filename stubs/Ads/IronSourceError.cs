// Stand-in for the IronSource SDK's IronSourceError (library not available here).
public class IronSourceError
{
    string _description;

    public IronSourceError(string description)
    {
        _description = description;
    }

    public string getDescription()
    {
        return _description;
    }
}
