/*
 * Runs the Intro scene from a fresh start and checks the start-up path: the store and sign-in come
 * up, the intro holds until the cloud save has been read, and then LevelLoader hands over to Menu.
 * Each test begins with TestGame.Fresh, which gives a new prefs file and resets the engine and the
 * singletons it lists. The last test writes a save to the cloud slot before the intro runs, so the
 * intro has to restore it.
 */
using System.Text;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// M1, the start-up: the Intro scene initialises the store, signs in, reads the cloud save and,
/// once the intro has played, loads the menu through LevelLoader.
/// </summary>
[Collection("engine")]
public class IntroTests
{
	[Fact]
	public void M1_TheIntroSignsInReadsTheSaveAndLoadsTheMenuThroughTheLoader()
	{
		TestGame.Fresh();
		TestGame.Load("Intro", 1f);
		LocalPlayer local = LocalPlayer.Instance();
		Assert.True(Globals.BillerReady);
		Assert.NotNull(IAPManager.Instance.GetProduct("com.jallerel.gts.5k"));
		Assert.True(local.Services);
		Assert.True(local.ServiceInitializeCompleted);
		// The intro plays to its end first.
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);

		// Load already ran 1 s, so this brings the total to IntroLength + 0.5 s, half a second
		// past the intro's end.
		Engine.Run(IntroScene.IntroLength - 0.5f);
		Assert.Equal("LevelLoader", SceneManager.GetActiveScene().name);
		Assert.Equal("Loading... 0%", GameObject.Find("Progress").GetComponent<UILabel>().text);
		Assert.False(string.IsNullOrEmpty(GameObject.Find("Hint").GetComponent<UILabel>().text));

		Engine.Run(1f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
		Assert.Null(Globals.NextLevelName);
		Engine.Run(1f);
		Assert.NotNull(MenuGameManager.Instance);
	}

	[Fact]
	public void TheIntroWaitsForTheSignInWithTheTitleShownThenFadesItOut()
	{
		TestGame.Fresh();
		TestGame.Load("Intro", 0.5f);
		LocalPlayer local = LocalPlayer.Instance();
		// The cloud save is still being read when the intro ends.
		local.ServiceInitializeCompleted = false;
		// The save read is still unfinished, so even 3.5 s past the intro's end the scene stays on
		// Intro with the title fully opaque.
		Engine.Run(IntroScene.IntroLength + 3f);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		UISprite title = GameObject.Find("Title").GetComponent<UISprite>();
		Assert.Equal(1f, title.alpha);

		local.ServiceInitializeCompleted = true;
		// After the read completes, 0.5 s is too short to leave Intro, but a further second is
		// enough.
		Engine.Run(0.5f);
		Assert.Equal("Intro", SceneManager.GetActiveScene().name);
		Engine.Run(1f);
		Assert.NotEqual("Intro", SceneManager.GetActiveScene().name);
		Engine.Run(1f);
		Assert.Equal("Menu", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void ANewDeviceGetsTheCloudSaveBeforeTheMenuLoads()
	{
		TestGame.Fresh();
		TestGame.ToMenu();
		string save = PlayerPrefs.GetString("save");
		Assert.False(string.IsNullOrEmpty(save));

		// Another device: no save of its own, the same account's cloud save.
		TestGame.Fresh();
		// Signs in with saved games enabled, so the test can write the cloud slot as the same
		// account on another device.
		PlayGamesPlatform.InitializeInstance(new PlayGamesClientConfiguration.Builder().EnableSavedGames().Build());
		PlayGamesPlatform.Instance.Authenticate(PlayGamesPlatform.Instance.localUser, null);
		ISavedGameClient cloud = PlayGamesPlatform.Instance.SavedGame;
		// The commit sits inside the open callback because it needs the metadata that the open
		// returns.
		cloud.OpenWithAutomaticConflictResolution("TTS.save", DataSource.ReadCacheOrNetwork,
			ConflictResolutionStrategy.UseLongestPlaytime, (SavedGameRequestStatus status, ISavedGameMetadata meta) =>
			cloud.CommitUpdate(meta, new SavedGameMetadataUpdate.Builder().Build(), Encoding.UTF8.GetBytes(save),
				(SavedGameRequestStatus s, ISavedGameMetadata m) => { }));
		// Fresh made a new prefs file, so the only copy of the save is the one in the cloud.
		Assert.False(PlayerPrefs.HasKey("save"));

		TestGame.Load("Intro", 0.5f);
		Assert.Equal(save, PlayerPrefs.GetString("save"));
		TestGame.ToMenu();
		Assert.True(LocalPlayer.Instance().SaveGameLoaded);
	}
}
