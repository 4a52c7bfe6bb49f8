/*
 * Acts as a scene-level manager reached through a static instance set in Awake. It holds the local
 * player, the performance stats and the gamepad input, and finds or creates the shared game-data
 * object on first request. It also carries static helpers for 32-bit rotation and for searching
 * the transform hierarchy.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public GameObject GameDataPrefab;
	PerformanceStats _stats;
	protected GameObject _localPlayer;
	protected int _lastReceiveTime;
	protected string _onscreenText;
	protected vp_Timer _onscreenTextTimer;
	protected LocalPlayer _local;
	GameDataProperties _gamedata;
	private static GameManager _instance;
	protected GamepadPlayerInput _gamepadInput;

	public static GameManager Instance() { return _instance; }

	public bool IsGamepad() { return _gamepadInput != null; }

	public PerformanceStats PerfStats { get { return _stats; } }

	public GameObject LocalPlayer {
		get { return _localPlayer; }
	}

	public LocalPlayer Local {
		get { return _local; }
	}

	/// <summary>
	/// An object named _GameData_ is looked up first, so one kept from an earlier scene is reused;
	/// otherwise the prefab is instantiated under that name.
	/// </summary>
	public GameDataProperties GameData {
		get {
			if (_gamedata == null) {
				GameObject go = GameObject.Find("_GameData_");
				if (go == null) {
					go = GameObject.Instantiate(GameDataPrefab) as GameObject;
					go.name = "_GameData_";
				}
				_gamedata = go.GetComponent<GameDataProperties>();
			}
			return _gamedata;
		}
	}

	protected virtual void Awake() {
		// The global:: prefix is needed because this class's LocalPlayer property hides the type
		// name.
		_local = global::LocalPlayer.Instance();
		_instance = this;
		Application.runInBackground = false;
	}
	
	/// <summary>
	/// Rotates bits circularly; for example, RotateLeft(0x80000001, 1) gives 0x00000003.
	/// </summary>
	public static uint RotateLeft(uint value, int count) {
		return (value << count) | (value >> (32 - count));
	}
	
	public static uint RotateRight(uint value, int count) {
		return (value >> count) | (value << (32 - count));
	}

	void OnDestroy() {
		if (_onscreenTextTimer) {
			_onscreenTextTimer.Cancel();
			_onscreenTextTimer = null;
		}
	}

	protected virtual void Start () {
		_stats = GetComponent<PerformanceStats>();
	}
	
	protected virtual void Update () {
	}

	public GameObject GetLocalSpawnPoint() {
		return null;
	}

	void OnApplicationQuit() {
	}

	/// <summary>
	/// Searches depth first, checking each child and then its subtree before moving to the next
	/// sibling, and returns null if nothing is found.
	/// </summary>
	public static Transform FindChildTransform(string name, Transform parent) {
		for (int i = 0; i < parent.childCount; i++) {
			Transform child = parent.GetChild(i);
			if (child.name == name)
				return child;

			if (child.childCount > 0) {
				Transform found = FindChildTransform(name, child);
				if (found != null)
					return found;
			}
		}
		return null;
	}

	public void ShowOnScreenText(string text, float timeout) {
		Debug.Log("TODO: ShowOnScreenText " + text);
	}

	public static Transform GetRootTransform(Transform tf) {
		while (tf.parent != null)
			tf = tf.parent;
		return tf;
	}

	/// <summary>
	/// Returns true when transf is tf itself or any ancestor of tf.
	/// </summary>
	public static bool IsParentTransform(Transform tf, Transform transf) {
		if (tf == transf) return true;
		while (tf.parent != null) {
			tf = tf.parent;
			if (tf == transf)
				return true;
		}
		return false;
	}

	public virtual void EnableCharacter(bool enable, bool input = false) {
	}
}
