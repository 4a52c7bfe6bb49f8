// Stand-in for Google Play Games' saved-game metadata behind ISavedGameMetadata (library not available here).
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    internal class SavedGameMetadata : ISavedGameMetadata
    {
        bool _isOpen;
        string _filename;
        string _description;
        TimeSpan _totalTimePlayed;
        DateTime _lastModified;

        public SavedGameMetadata(string filename, string description, TimeSpan totalTimePlayed, DateTime lastModified, bool isOpen)
        {
            _filename = filename;
            _description = description;
            _totalTimePlayed = totalTimePlayed;
            _lastModified = lastModified;
            _isOpen = isOpen;
        }

        /// <summary>
        /// Settable here so a commit can close the save; Play Games' metadata exposes IsOpen
        /// read-only.
        /// </summary>
        public bool IsOpen
        {
            get { return _isOpen; }
            set { _isOpen = value; }
        }

        public string Filename
        {
            get { return _filename; }
        }

        public string Description
        {
            get { return _description; }
        }

        public TimeSpan TotalTimePlayed
        {
            get { return _totalTimePlayed; }
        }

        public DateTime LastModifiedTimestamp
        {
            get { return _lastModified; }
        }
    }
}
