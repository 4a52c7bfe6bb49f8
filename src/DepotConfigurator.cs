/*
 * Shows or hides depot modification objects according to ownership, tints the two furnace fires
 * and feeds the grapple animators from summed burn modifiers, and drives the depot sounds.
 * SetProperties fills the per-furnace totals that AnimateGrapples reads, so it must run first. The
 * last PlayAudio call decides whether SetProperties restarts stopped sources, and Update fades the
 * volume towards the SetSoundVolume target.
 */
using UnityEngine;
using UnityEngine.Audio;

public class DepotConfigurator : MonoBehaviour {
	public int Furnace1Id;
	public int Furnace2Id;
	public GameObject FurnaceSeparator;
	public Animator[] GrappleAnimators;
	public ParticleSystem[] FurnaceFires;
	public DepotGrappleHelper GrappleA;
	public DepotGrappleHelper GrappleB;
	public AudioSource[] DepotAudios;

	private float _mods1;
	private float _mods2;

	private float _sfxvolume = 0;
	private float _sfxcurvolume;
	private bool _audioState;

	public void SetProperties(DepotProperties[] props) {
		_mods1 = 0; _mods2 = 0;
		float incr1 = 0;
		float incr2 = 0;
		foreach (DepotProperties p in props) {
			if (p.ObjectName == null)
				continue;

			if (p.ObjectName.Length == 0)
				continue;

			foreach (string n in p.ObjectName) {
				Transform tf = SSTools.FindChildTransform(n, transform, true);
				tf.gameObject.SetActive(p.Owned);
			}

			if (p.ID == Furnace2Id && p.Owned) {
				FurnaceSeparator.SetActive(false);
			}

			// A mod counts for furnace 1 when its DependsOn chain reaches Furnace1Id; every other
			// mod counts for furnace 2.
			if (IsFurnace1Mod(p)) {
				if (p.Owned)
					_mods1 += p.BurnModifier;
				incr1 += p.BurnModifier;
			} else {
				if (p.Owned)
					_mods2 += p.BurnModifier;
				incr2 += p.BurnModifier;
			}
		}

		// The totals include unowned mods, and each is reduced by one, so owned mods summing to 1
		// show white. For example, modifiers of 1, 0.5 and 0.5 give incr1 = 1, and owning the
		// first two gives (1.5 - 1) / 1 = 0.5, halfway to blue.
		incr1--;
		incr2--;

		FurnaceFires[0].startColor = Color.Lerp(Color.white, Color.blue, (_mods1-1) / incr1);
		FurnaceFires[1].startColor = Color.Lerp(Color.white, Color.blue, (_mods2-1) / incr2);
		if (_audioState) {
			foreach (AudioSource audio in DepotAudios) {
				if (audio.isActiveAndEnabled && !audio.isPlaying)
					audio.Play();
			}
		}
	}

	public void AnimateGrapples(bool animate) {
		if (!isActiveAndEnabled)
			return;

		if (GrappleAnimators[0].isActiveAndEnabled) {
			GrappleAnimators[0].SetFloat("Mods", _mods1);
			GrappleAnimators[0].SetBool("Operate", animate);
		}
		if (GrappleAnimators[1].isActiveAndEnabled) {
			GrappleAnimators[1].SetFloat("Mods", _mods2);
			GrappleAnimators[1].SetBool("Operate", animate);
		}
	}

	/// <summary>
	/// The walk starts at p itself, so a mod qualifies if it or any mod it depends on has
	/// Furnace1Id.
	/// </summary>
	bool IsFurnace1Mod(DepotProperties p) {
		do {
			if (p.ID == Furnace1Id)
				return true;
			p = p.DependsOn;
		} while (p != null);
		return false;
	}

	public void SetSoundVolume(float vol) {
		_sfxvolume = vol;
	}

	public void PlayAudio(bool play) {
		_audioState = play;

		foreach (AudioSource audio in DepotAudios) {
			if (play) {
				if (audio.isActiveAndEnabled && !audio.isPlaying)
					audio.Play();
			} else {
				audio.Stop();
			}
		}
	}

	void Update() {
		// Steps towards the target volume by one unit a second until it is reached, then clamps so
		// it never overshoots.
		if (_sfxcurvolume != _sfxvolume) {
			if (_sfxcurvolume < _sfxvolume) {
				_sfxcurvolume += Time.deltaTime;
				if (_sfxcurvolume > _sfxvolume)
					_sfxcurvolume = _sfxvolume;
				ApplyVolume(_sfxcurvolume);
			} else {
				_sfxcurvolume -= Time.deltaTime;
				if (_sfxcurvolume < _sfxvolume)
					_sfxcurvolume = _sfxvolume;
				ApplyVolume(_sfxcurvolume);
			}
		}
	}

	/// <summary>
	/// Grab sounds and depot sources play at half the moving-sound volume, and an unassigned
	/// grapple is skipped.
	/// </summary>
	void ApplyVolume(float vol) {
		if (GrappleA) {
			GrappleA.MovingAudio.volume = vol;
			GrappleA.GrabAudio.volume = vol/2;
		}
		if (GrappleB) {
			GrappleB.MovingAudio.volume = vol;
			GrappleB.GrabAudio.volume = vol/2;
		}
		foreach (AudioSource audio in DepotAudios)
			audio.volume = vol/2;
	}
}
