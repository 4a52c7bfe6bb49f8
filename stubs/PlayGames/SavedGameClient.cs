// Stand-in for Google Play Games' saved-game client behind ISavedGameClient (library not available here).
using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// Keeps the named saves in memory. Opening a name that does not exist creates an empty save,
    /// as the service does; a save must be open to be read or committed, and a commit closes it.
    /// Callbacks run at once.
    /// </summary>
    internal class SavedGameClient : ISavedGameClient
    {
        PlayGamesPlatform _platform;
        /// <summary>
        /// Saves live in memory and go with the platform object, unlike Play Games, which keeps
        /// them on the service.
        /// </summary>
        Dictionary<string, SavedGameMetadata> _saves = new Dictionary<string, SavedGameMetadata>();
        Dictionary<string, byte[]> _data = new Dictionary<string, byte[]>();

        public SavedGameClient(PlayGamesPlatform platform)
        {
            _platform = platform;
        }

        /// <summary>
        /// The source and resolutionStrategy arguments are ignored here, and the callback runs
        /// before the call returns; Play Games uses them to pick cache or network and to settle
        /// conflicts, and calls back later.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!_platform.localUser.authenticated)
            {
                callback(SavedGameRequestStatus.AuthenticationError, null);
                return;
            }

            SavedGameMetadata save;
            if (!_saves.TryGetValue(filename, out save))
            {
                save = new SavedGameMetadata(filename, string.Empty, TimeSpan.Zero, DateTime.Now, false);
                _saves.Add(filename, save);
                _data.Add(filename, new byte[0]);
            }
            callback(SavedGameRequestStatus.Success, new SavedGameMetadata(filename, save.Description,
                save.TotalTimePlayed, save.LastModifiedTimestamp, true));
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            if (!metadata.IsOpen || !_data.ContainsKey(metadata.Filename))
            {
                completedCallback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            completedCallback(SavedGameRequestStatus.Success, (byte[])_data[metadata.Filename].Clone());
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            if (!metadata.IsOpen)
            {
                callback(SavedGameRequestStatus.BadInputError, null);
                return;
            }
            ((SavedGameMetadata)metadata).IsOpen = false;

            string description = updateForMetadata.UpdatedDescription != null ? updateForMetadata.UpdatedDescription : metadata.Description;
            TimeSpan played = updateForMetadata.UpdatedPlayedTime.HasValue ? updateForMetadata.UpdatedPlayedTime.Value : metadata.TotalTimePlayed;
            SavedGameMetadata save = new SavedGameMetadata(metadata.Filename, description, played, DateTime.Now, false);
            _saves[metadata.Filename] = save;
            _data[metadata.Filename] = (byte[])updatedBinaryData.Clone();

            callback(SavedGameRequestStatus.Success, new SavedGameMetadata(save.Filename, save.Description,
                save.TotalTimePlayed, save.LastModifiedTimestamp, false));
        }

        public void Delete(ISavedGameMetadata metadata)
        {
            _saves.Remove(metadata.Filename);
            _data.Remove(metadata.Filename);
        }
    }
}
