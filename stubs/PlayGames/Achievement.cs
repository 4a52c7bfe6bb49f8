// Stand-in for Google Play Games' GooglePlayGames.BasicApi.Achievement (library not available here).
namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// The player's state of one achievement as the service keeps it.
    /// </summary>
    public class Achievement
    {
        string _id;
        int _currentSteps;
        bool _isUnlocked;

        public Achievement(string id)
        {
            _id = id;
        }

        public string Id
        {
            get { return _id; }
        }

        public int CurrentSteps
        {
            get { return _currentSteps; }
            set { _currentSteps = value; }
        }

        public bool IsUnlocked
        {
            get { return _isUnlocked; }
            set { _isUnlocked = value; }
        }
    }
}
