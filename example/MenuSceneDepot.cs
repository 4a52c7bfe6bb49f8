using UnityEngine;

/// <summary>
/// The depot in the menu: the parts each depot mod shows (named by its ObjectName), the furnace
/// separator, two furnace fires, two grapples and the ambient sound. The grapples' animators carry
/// the clip events DepotGrappleHelper answers.
/// </summary>
public static class MenuSceneDepot
{
	public static DepotConfigurator Build()
	{
		GameObject depot = new GameObject("Depot");
		DepotConfigurator conf = depot.AddComponent<DepotConfigurator>();

		// The mods' parts, hidden until a mod is owned; the furnace 1 mod is the one with no
		// dependency other than the second furnace.
		conf.Furnace2Id = Prefabs.SecondFurnace;
		foreach (DepotProperties p in Mods()) {
			if (p.DependsOn == null && p.ID != Prefabs.SecondFurnace)
				conf.Furnace1Id = p.ID;
			if (p.ObjectName == null)
				continue;
			foreach (string n in p.ObjectName) {
				if (SSTools.FindChildTransform(n, depot.transform, true) == null)
					Ui.Child(depot.transform, n).SetActive(false);
			}
		}
		conf.FurnaceSeparator = Ui.Child(depot.transform, "FurnaceSeparator");

		conf.FurnaceFires = new ParticleSystem[] {
			Ui.Add<ParticleSystem>(depot.transform, "Furnace1Fire"),
			Ui.Add<ParticleSystem>(depot.transform, "Furnace2Fire")
		};

		conf.GrappleA = Grapple(depot.transform, "GrappleA");
		conf.GrappleB = Grapple(depot.transform, "GrappleB");
		conf.GrappleAnimators = new Animator[] {
			conf.GrappleA.GetComponent<Animator>(),
			conf.GrappleB.GetComponent<Animator>()
		};

		conf.DepotAudios = new AudioSource[] { Ui.Add<AudioSource>(depot.transform, "DepotAmbience") };
		return conf;
	}

	/// <summary>
	/// The depot mods of the game data (the prefab is not active, so they are looked up with the
	/// inactive ones).
	/// </summary>
	public static DepotProperties[] Mods()
	{
		return Prefabs.GameData.GetComponentsInChildren<DepotProperties>(true);
	}

	/// <summary>
	/// A grapple: idle until told to operate, then Load (to the pile, grab, to the furnace, drop)
	/// and Return, again while there is garbage.
	/// </summary>
	static DepotGrappleHelper Grapple(Transform depot, string name)
	{
		GameObject go = Ui.Child(depot, name);
		Animator anim = go.AddComponent<Animator>();
		anim.AddState("Idle", 1f);
		anim.AddState("Load", 4f);
		anim.AddState("Return", 2f);
		anim.AddTransition("Idle", "Load", a => a.GetBool("Operate"));
		anim.AddTransition("Load", "Return", null);
		anim.AddTransition("Return", "Idle", null);
		anim.AddEvent("Load", 0.01f, "OnMove");
		anim.AddEvent("Load", 1f, "OnStop");
		anim.AddEvent("Load", 1.2f, "OnLoad");
		anim.AddEvent("Load", 1.5f, "OnMove");
		anim.AddEvent("Load", 3.5f, "OnStop");
		anim.AddEvent("Load", 3.8f, "OnUnload");
		anim.AddEvent("Return", 0.01f, "OnStop");
		anim.AddEvent("Return", 1.9f, "OnMove");

		DepotGrappleHelper helper = go.AddComponent<DepotGrappleHelper>();
		helper.GrabAudio = Ui.Add<AudioSource>(go.transform, "GrabAudio");
		helper.MovingAudio = Ui.Add<AudioSource>(go.transform, "MovingAudio");
		helper.LoadedGrapple = Ui.Child(go.transform, "LoadedGrapple");
		helper.LoadedGrapple.SetActive(false);
		helper.EmptyGrapple = Ui.Child(go.transform, "EmptyGrapple");
		return helper;
	}

	/// <summary>
	/// A counter on the depot's wall.
	/// </summary>
	public static NumberDisplay Display(Transform depot, string name)
	{
		NumberDisplay display = Ui.Add<NumberDisplay>(depot, name + "Display");
		display.Label = Ui.Label(display.transform, name);
		return display;
	}
}
