/*
 * Advanced options page with steering sensitivity, a three-way day/night mode, a two-way rain
 * mode, and deletion of the cloud save. Changes go to the local player object at once but are
 * saved only when leaving through OnPrevButton, and only if _changed was set. Deletion first opens
 * the cloud file with automatic conflict resolution; the callback then removes it and the
 * PlayerPrefs save before switching to the exit sheet.
 */
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;

public class AdvOptionsSheet : MenuSheet
{
    public UISlider SteeringSensitivity;
    public UILabel SensitivityLbl;
    public UIButton DayNightBtn;
    public UIButton RainBtn;
    public GameObject DeleteCloudSave;
    public MenuSheet ExitGame;

    private bool _changed;

    public override void OnFadeInStarted()
    {
        base.OnFadeInStarted();

        // The slider runs from 0 to 1 while SSensitivity runs from 0 to 2, so the slider shows
        // half the setting and the label shows the setting as a percentage. Example: SSensitivity
        // 1.5 gives a slider value of 0.75 and a label of 150%.
        SteeringSensitivity.value = _local.SSensitivity / 2f;
        SensitivityLbl.text = (_local.SSensitivity * 100f).ToString("N") + "%";

        SetDayNightIcon(_local.DayNightType);
        SetRainIcon(_local.RainMode);

        // Cloud deletion is offered only when game services signed in.
        DeleteCloudSave.SetActive(_local.Services);

        _changed = false;
    }

    public void OnSensitivityChanged()
    {
        float val = UIProgressBar.current.value;

        // The same mapping in reverse: a slider value of 0.75 shows 150% and stores 1.5.
        SensitivityLbl.text = (val * 200f).ToString("N") + "%";

        _local.SSensitivity = val * 2f;

        _changed = true;
    }

    public override void OnPrevButton()
    {
        if (_changed)
        {
            _local.Save(_data);
        }

        base.OnPrevButton();
    }

    public void OnDayNightButton()
    {
        _changed = true;

        _local.DayNightType++;
        // Cycles 0, 1, 2, then back to 0: dynamic, always day, always night.
        _local.DayNightType = _local.DayNightType % 3;

        SetDayNightIcon(_local.DayNightType);

        if (_local.DayNightType == 0)
        {
            _manager.Notification.Add("Dynamic day/night cycle", true);
        }
        else if (_local.DayNightType == 1)
        {
            _manager.Notification.Add("Always day", true);
        }
        else if (_local.DayNightType == 2)
        {
            _manager.Notification.Add("Always night", true);
        }
    }

    public void OnRainButton()
    {
        _changed = true;

        _local.RainMode++;
        // Toggles between 0 (dynamic) and 1 (no rain or snow).
        _local.RainMode = _local.RainMode % 2;

        SetRainIcon(_local.RainMode);

        if (_local.RainMode == 0)
        {
            _manager.Notification.Add("Dynamic rain & snow", true);
        }
        else if (_local.RainMode == 1)
        {
            _manager.Notification.Add("No rain & no snow", true);
        }
    }

    private void SetDayNightIcon(int type)
    {
        if (type == 0)
        {
            DayNightBtn.normalSprite = "Time_Auto";
        }
        else if (type == 1)
        {
            DayNightBtn.normalSprite = "Time_Day";
        }
        else if (type == 2)
        {
            DayNightBtn.normalSprite = "Time_Night";
        }
    }

    private void SetRainIcon(int type)
    {
        if (type == 0)
        {
            RainBtn.normalSprite = "Rain_Button";
        }
        else if (type == 1)
        {
            RainBtn.normalSprite = "Clouds_Button";
        }
    }

    public void OnPrivacyPolicyButton()
    {
        Application.OpenURL(Globals.PRIVACY_URL);
    }

    public void OnDeleteCloudButton()
    {
        MessageManager.Instance.AddMessage("Delete your local and cloud save game?", "Warning", () =>
        {
            // The check runs again when the message is confirmed, so nothing is deleted without
            // services.
            if (_local.Services)
            {
                DeleteGameData("TTS.save");
            }
        },
        "Delete & Exit game", null);
    }

    private void DeleteGameData(string filename)
    {
        var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;

        savedGameClient.OpenWithAutomaticConflictResolution(
            filename, 
            GooglePlayGames.BasicApi.DataSource.ReadCacheOrNetwork,
            ConflictResolutionStrategy.UseLongestPlaytime, 
            DeleteSavedGame);
    }

    public void DeleteSavedGame(
    SavedGameRequestStatus status, ISavedGameMetadata game)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            var savedGameClient = GooglePlayGames.PlayGamesPlatform.Instance.SavedGame;
            savedGameClient.Delete(game);

            PlayerPrefs.DeleteKey("save");

            _manager.Notification.Add("Cloud save deleted successfully!", true);

            // Cleared so that OnPrevButton would not save the settings back after the deletion.
            _changed = false;

            _manager.ActivateSheet(ExitGame, false, 0f);
        }
        else
        {
            _manager.Notification.Add("Unable to delete cloud save!", true);
        }
    }
}
