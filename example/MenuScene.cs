using UnityEngine;

/// <summary>
/// Builds the Menu scene: the camera and its paths, the light, the depot, the game manager with its
/// music, the sheet manager with its overlays and notification, the sheets and the dialogs.
/// The garage sheets and the shop come from MenuGarage.
/// </summary>
public static class MenuScene
{
	/// <summary>
	/// The camera paths between the welcome sheet and the sheets it leads to.
	/// </summary>
	public class Paths
	{
		public CameraPathAnimator Profile;
		public CameraPathAnimator Options;
		public CameraPathAnimator Shop;
		public CameraPathAnimator Garage;
		public CameraPathAnimator Depot;
	}

	public static void Build()
	{
		GameObject cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<AudioListener>();

		Light light = new GameObject("Directional Light").AddComponent<Light>();

		Paths paths = new Paths();
		Transform pathRoot = new GameObject("CameraPaths").transform;
		paths.Profile = Path(pathRoot, "ProfilePath", 1.5f);
		paths.Options = Path(pathRoot, "OptionsPath", 1.5f);
		paths.Shop = Path(pathRoot, "ShopPath", 1.5f);
		paths.Garage = Path(pathRoot, "GaragePath", 2f);
		paths.Depot = Path(pathRoot, "DepotPath", 2f);

		DepotConfigurator depConf = MenuSceneDepot.Build();

		// The game manager, with the menu music fading in.
		GameObject gmObj = new GameObject("MenuGameManager");
		gmObj.AddComponent<AudioSource>();
		TweenVolume music = gmObj.AddComponent<TweenVolume>();
		music.from = 0f;
		music.to = 1f;
		music.duration = 1f;
		MenuGameManager gm = gmObj.AddComponent<MenuGameManager>();
		gm.GameDataPrefab = Prefabs.GameData;
		gm.MainLight = light;
		gm.DepConf = depConf;
		gm.AmountDisplay = MenuSceneDepot.Display(depConf.transform, "DepotAmount");
		gm.FundsDisplay = MenuSceneDepot.Display(depConf.transform, "DepotFunds");

		// The user interface: the sheet manager on its root, the sheets below.
		GameObject ui = new GameObject("UI Root");
		gm.UIBase = ui.AddComponent<UIWidget>();
		MenuSheetManager sm = ui.AddComponent<MenuSheetManager>();
		sm.Overlay = Ui.Overlay(ui.transform, "Overlay", 1f);
		sm.Overlay.from = 1f;
		sm.Overlay.to = 0f;
		sm.BlackOverlay = Ui.Overlay(ui.transform, "BlackOverlay", 1f);
		sm.BlackOverlay.from = 1f;
		sm.BlackOverlay.to = 0f;
		sm.Notification = Ui.Add<SSNotification>(ui.transform, "Notifications");
		sm.Notification.Label = Ui.Label(sm.Notification.transform, "Notification");
		gm.SheetManager = sm;

		GameObject sheets = Ui.Child(ui.transform, "Sheets");
		gm.Sheets = sheets;

		MenuSceneDialogs.Build(ui.transform, gm);

		WelcomeSheet welcome = MenuSceneSheets.Welcome(sheets.transform, paths, depConf);
		gm.WelcomeSheet = welcome;
		welcome.AddFunds = MenuSceneDialogs.AddFunds;
		welcome.BuyFuel = MenuSceneDialogs.BuyFuel;
		welcome.Rate = MenuSceneDialogs.Rate;
		welcome.Message = MenuSceneDialogs.Message;

		GarageSheet garage = MenuGarage.Build(sheets.transform, welcome, MenuSceneDialogs.AddFunds);
		gm.GarageSheet = garage;
		welcome.Garage = garage;
		welcome.NextSheet = garage;
		welcome.NextAnim = paths.Garage;
		welcome.Shop = MenuGarage.Shop;
		welcome.ShopSheet = MenuGarage.Shop;

		MenuSceneSheets.Others(sheets.transform, welcome, paths, depConf, music, MenuSceneDialogs.AddFunds, MenuGarage.Shop);
	}

	static CameraPathAnimator Path(Transform parent, string name, float duration)
	{
		CameraPathAnimator path = Ui.Add<CameraPathAnimator>(parent, name);
		path.animationDuration = duration;
		return path;
	}

	/// <summary>
	/// A sheet: the component on its own object, its widgets on a panel below (its Objs).
	/// </summary>
	public static T Sheet<T>(Transform sheets, string name, out Transform panel) where T : MenuSheet
	{
		T sheet = Ui.Add<T>(sheets, name);
		panel = Ui.Child(sheet.transform, "Panel").transform;
		sheet.Objs = new GameObject[] { panel.gameObject };
		return sheet;
	}

	/// <summary>
	/// Values for the code that handles a control.
	/// </summary>
	public static Tag TagOf(Component c, int intValue, string stringValue)
	{
		Tag tag = c.gameObject.AddComponent<Tag>();
		tag.IntValue = intValue;
		tag.StringValue = stringValue;
		return tag;
	}

	public static WidgetHelper Widgets(Component c, params UIWidget[] widgets)
	{
		WidgetHelper wh = c.gameObject.AddComponent<WidgetHelper>();
		wh.Widgets = widgets;
		return wh;
	}
}
