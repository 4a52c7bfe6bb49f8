/*
 * Holds the in-game menu's widgets, buttons and sub-panels for other code to reach through the
 * static Instance, which each Awake sets to the newest instance.
 */
using UnityEngine;

public class GameMenuHelper : MonoBehaviour {
	public UIWidget UIBase;
	public UIButton ExitButton;
	public UIButton QuitYes;
	public UIButton QuitNo;
	public UIButton HelpButton;
	public UIButton DriverCamera;
	public UIButton DevCompleteMission;
	public GameObject QuitConfirm;
	public UILabel CameraName;
	public UIButton Headlights;
	public UIButton GPS;
	public UIButton MinimapBtn;
	/// <summary>
	/// Because this field is named Debug, it hides UnityEngine.Debug inside this class.
	/// </summary>
	public UILabel Debug;
	public UILabel RouteDistance;
	public UILabel Funds;
	public UISprite Fuel;
	public UIButton FuelBtn;
	public GameObject FuelParent;
	public BuyFuelUI BuyFuel;
	public HelpUI Help;
	public RewardUI Reward;
	public GameObject Network;
	public UIButton CruiseControl;
	public UIButton Wipers;
	public UIButton HeadlightBeam;
	public UIButton TollBtn;
	public TollUI Toll;
	public UILabel Speed;
	public UIButton TrashBtn;
	public UIButton UnloadBtn;
	public UIButton CarwashBtn;
	public CarwashUI Carwash;
	public UILabel GarbageAmount;
	public SimpleGPSUI SimpleGPS;
	public UIButton BeaconsBtn;
	public UIButton ParkingBrake;
	public GameObject HandBrakeParent;
	public UIButton AdjustSeatBtn;
	public AdjustSeatUI AdjustSeat;

	static GameMenuHelper _instance;
	void Awake()
	{
		// Empties the click lists of the exit, quit-confirm, driver-camera and mission buttons at
		// wake, so only handlers added afterwards run.
		ExitButton.onClick.Clear();
		QuitNo.onClick.Clear();
		QuitYes.onClick.Clear();
		DriverCamera.onClick.Clear();
		DevCompleteMission.onClick.Clear();
		_instance = this;
	}

	public static GameMenuHelper Instance { get { return _instance; } }
}
