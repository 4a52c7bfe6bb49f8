/*
 * Handles the grapple's event callbacks. Load and unload swap between the loaded and empty grapple
 * models and play a grab sound, while move and stop start or stop the moving sound depending on
 * whether base layer 0 is in the Load or Return state.
 */
using UnityEngine;
using UnityEngine.Audio;

public class DepotGrappleHelper : MonoBehaviour
{
	public AudioSource GrabAudio;
	public AudioSource MovingAudio;
	public GameObject LoadedGrapple;
	public GameObject EmptyGrapple;
	private Animator _grapple;
	
	void Start () {
		_grapple = GetComponent<Animator>();
	}

	void OnLoad() {
		if (_grapple.GetCurrentAnimatorStateInfo(0).IsName("Load")) {
			LoadedGrapple.SetActive(true);
			EmptyGrapple.SetActive(false);
			GrabAudio.Play();
		}
	}

	void OnUnload() {
		if (_grapple.GetCurrentAnimatorStateInfo(0).IsName("Load")) {
			LoadedGrapple.SetActive(false);
			EmptyGrapple.SetActive(true);
			GrabAudio.Play();
		}
	}

	void OnMove() {
		AnimatorStateInfo info = _grapple.GetCurrentAnimatorStateInfo(0);
		if (info.IsName("Load")) {
			MovingAudio.Play();
		} else if (info.IsName("Return")) {
			MovingAudio.Stop();
		}
	}

	/// <summary>
	/// This does the reverse of OnMove: it stops the moving sound during Load and starts it during
	/// Return.
	/// </summary>
	void OnStop() {
		AnimatorStateInfo info = _grapple.GetCurrentAnimatorStateInfo(0);
		if (info.IsName("Load")) {
			MovingAudio.Stop();
		} else if (info.IsName("Return")) {
			MovingAudio.Play();
		}
	}
}
