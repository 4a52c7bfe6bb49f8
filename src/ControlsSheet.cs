/*
 * Shows and edits the player's steering input mode and gearbox choice, then saves them and starts
 * loading the world level. ActivateSheet switches on the toggles that match the stored settings in
 * _local. The two change callbacks write the chosen Tag values back to _local and set _changed, so
 * OnNextButton saves only when something was edited.
 */
using UnityEngine;

/// <summary>
/// Controls setup
/// </summary>
public class ControlsSheet : MenuSheet
{
    /// <summary>
    /// List of all input methods
    /// </summary>
    public UIToggle[] PlayerInput;
    /// <summary>
    /// List of gearboxes to select from
    /// </summary>
    public UIToggle[] Gearbox;

    public Color SelectedColor;
    public Color DeSelectedColor;

    public UILabel SteeringLbl;
    public UILabel GearboxLbl;
    public AudioClip StartEngine;

    public MenuSheet Loadlevel;

	bool _changed;

    public override void ActivateSheet()
    {
        base.ActivateSheet();
        // The enum value is used directly as an array index, so PlayerInput must be ordered to
        // match the InputMode values.
        PlayerInput[(int)_local.InputMode].value = true;
        Tag t = PlayerInput[(int)_local.InputMode].GetComponent<Tag>();
        SteeringLbl.text = t.StringValue;

        if (_local.Gearbox == GearboxType.eNone)
        {
            // A stored eNone is replaced with eAutomatic before it is used as an index into
            // Gearbox.
            _local.Gearbox = GearboxType.eAutomatic;
        }
            
        Gearbox[(int)_local.Gearbox].value = true;
        t = Gearbox[(int)_local.Gearbox].GetComponent<Tag>();
        GearboxLbl.text = t.StringValue;
    }

    public override void OnNextButton()
    {
		if(_changed)
		{
			_local.Save (_data);
		}

        NGUITools.PlaySound(StartEngine, 0.5f);
        Globals.NextLevelName = "IW_World";
        _manager.ActivateSheet(Loadlevel, true, 0f);
    }

    public void OnPlayerInputChanged()
    {
        if (!_sheetVisible)
            return;

        // The toggle is recoloured whether it turns on or off, but only the toggle being switched
        // on updates the setting.
        UIToggle.current.GetComponent<WidgetHelper>().Widgets[0].color = UIToggle.current.value ? SelectedColor : DeSelectedColor;
        if (!UIToggle.current.value)
            return;

        Tag t = UIToggle.current.GetComponent<Tag>();
        _local.InputMode = (InputMode) t.IntValue;
        SteeringLbl.text = t.StringValue;
		_changed = true;
    }

    public void OnGearboxChanged()
    {
        if (!_sheetVisible)
            return;

        UIToggle.current.GetComponent<WidgetHelper>().Widgets[0].color = UIToggle.current.value ? SelectedColor : DeSelectedColor;
        if (!UIToggle.current.value)
            return;

        Tag t = UIToggle.current.GetComponent<Tag>();
        _local.Gearbox = (GearboxType)t.IntValue;
        GearboxLbl.text = t.StringValue;
		_changed = true;
    }
}
