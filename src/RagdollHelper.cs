using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Switches a character between Mecanim animation and physics ragdoll; only children tagged
/// "Skeleton" count as body parts.
/// </summary>
public class RagdollHelper : MonoBehaviour {
	
	enum RagdollState {
		animated, // mecanim is in control
		ragdolled, // ragdoll is in control
		blendToAnim, // transition between ragdolled and animated
	};
	
	private bool _initialized;
	private RagdollState _state = RagdollState.animated;
	public float RagdollToMecanimBlendTime = 0.5f;
	private float _mecanimToGetUpTransitionTime = 0.05f;

	/// <summary>
	/// Far in the past so no blend starts before the first ragdoll ends.
	/// </summary>
	private float _ragdollingEndTime = -100;

	public class BodyPart {
		public Transform transform;
		public Vector3 storedPosition;
		public Quaternion storedRotation;
	}
	
	private List<BodyPart> _bodyParts = new List<BodyPart>();
	
	Vector3 _ragdolledHipPosition, _ragdolledHeadPosition, _ragdolledFeetPosition; // positional status of the body at the time of ragdolling

	private Animator _anim; // cached Animator component
	
	
	/// <summary>
	/// For 0.25s after AddForce the impulse is applied again every frame to the chosen body part.
	/// </summary>
	float _impactEndTime; // how long will this character continue recieving hits
	Rigidbody _impactTarget; // where are these hits being applied
	Vector3 _impact; // how strong will they be
	
	GameObject _skeletonRoot;
	/// <summary>
	/// Forces initialization if it is read before Start has run.
	/// </summary>
	public GameObject SkeletonRoot {
		get {
			if(_skeletonRoot == null) {
				Initialize ();
			}
			return _skeletonRoot;
		}
	}
	
	public Animator Animator {
		get {
			return _anim;
		}
	}
	
	/// <summary>
	/// Setting the property moves only between animated and ragdolled; blendToAnim is never entered
	/// here.
	/// </summary>
	public bool Ragdolled {
		get {
			return _state != RagdollState.animated;
		}
		set {
			if(value) {
				if(_state == RagdollState.animated) {
					setKinematic(false);
					_anim.enabled = false;
					_state = RagdollState.ragdolled;
				}
			}else {
				if(_state == RagdollState.ragdolled) {
					setKinematic(true);
					_ragdollingEndTime = Time.time;
					_anim.enabled = true;
					_state = RagdollState.animated;
				}
			}
		}
	}
	
	
	
	public void setKinematic(bool newValue) {
		System.Type type = typeof(Rigidbody);
		Component[] components = GetComponentsInChildren(type);
		
		foreach (Component c in components) {
			if(c.tag != "Skeleton") continue;
			(c as Rigidbody).isKinematic = newValue;
		}
	}
	
	void Start () {
		Initialize ();
	}
	
	public void Initialize() {
		if(_initialized) {
			return;
		}
		// Bones start kinematic so the Animator drives them.
		setKinematic(true);
		System.Type type = typeof(Transform);
		Component[] components = GetComponentsInChildren(type);
		
		foreach (Component c in components) {
			if(c.tag != "Skeleton") continue;
			// The first tagged transform in hierarchy order becomes the skeleton root.
			if(_skeletonRoot == null) {
				_skeletonRoot = c.gameObject;
			}
			BodyPart bodyPart = new BodyPart();
			bodyPart.transform = c as Transform;
			_bodyParts.Add(bodyPart);
		}

		UpdateColliders();
		
		_anim = GetComponent<Animator>();
		_initialized = true;
	}
	
	
	/// <summary>
	/// Stops the body's own collider from hitting the ragdoll colliders; disabled colliders are
	/// skipped.
	/// </summary>
	public void UpdateColliders() {
		if(GetComponent<Collider>() == null) {
			return;
		}
		Collider [ ] colliders = GetComponentsInChildren<Collider>( );
		foreach(Collider c in colliders) {
			if(!c.enabled) continue;
			if(c == GetComponent<Collider>()) continue;
			Physics.IgnoreCollision(GetComponent<Collider>(),c);
		}
	}
	

	
	void Update() {
		if(!_initialized) return;
		
		if(Time.time < _impactEndTime) {
			_impactTarget.AddForce(_impact,ForceMode.Impulse);
		}
		
	}
	
	/// <summary>
	/// Matches the bone by name; nothing happens when no bone matches.
	/// </summary>
	public void AddForce(Vector3 force, string bodyPart) {
		foreach (BodyPart bp in _bodyParts) {
			if(bp.transform.name == bodyPart) {
				_impactTarget = bp.transform.GetComponent<Rigidbody>();
				_impact = force;
				_impactEndTime = Time.time+0.25f;
				break;
			}
		}
	}
	
	void LateUpdate() {	
		if(!_initialized) return;
		
		// These get-up triggers are cleared every frame, so they stay set for one frame only.
		_anim.SetBool("GetUpFromBelly", false);
		_anim.SetBool("GetUpFromBack", false);
		
		if(_state == RagdollState.blendToAnim) {
			// If the ragdoll has only just finished, then we need to record the new ragdolled position
			// so that we can blend between ragdoll position and the animated get-up position 
			if(Time.time <= _ragdollingEndTime + _mecanimToGetUpTransitionTime) {
				// Store the hip relative to the prefab
				Vector3 posDif = _ragdolledHipPosition - _anim.GetBoneTransform(HumanBodyBones.Hips).position;
				Vector3 newPos = transform.position + posDif;
				
				RaycastHit[] hits = Physics.RaycastAll(new Ray(newPos, Vector3.down));
				// Y starts at 0, so the character is never placed below zero even with no ground
				// hit.
				newPos.y = 0;
				
				
				// All ground hits should determine the new y, so that whatever the terrain is, the newPos will be above it
				foreach (RaycastHit rayHit in hits) {
					// The character's own colliders are skipped so it cannot stand on itself.
					if(!rayHit.transform.IsChildOf(transform)) {
						newPos.y = Mathf.Max(newPos.y, rayHit.point.y);
					}
				}
				
				// Apply the height change
				transform.position = newPos;
				
				// Rotate transform so the vector formed by the spine and head is similar
				Vector3 ragdolledDirection = _ragdolledHeadPosition - _ragdolledFeetPosition;
				ragdolledDirection.y = 0;
				
				Vector3 meanFeetPosition = 0.5f*(_anim.GetBoneTransform(HumanBodyBones.LeftFoot).position + _anim.GetBoneTransform(HumanBodyBones.RightFoot).position);
				Vector3 animatedDirection = _anim.GetBoneTransform(HumanBodyBones.Head).position - meanFeetPosition;
				animatedDirection.y = 0;

				Debug.Log("RD: " + ragdolledDirection.normalized + ", AD: " + animatedDirection.normalized);			
				
				transform.rotation *= Quaternion.FromToRotation(animatedDirection.normalized, ragdolledDirection.normalized);
			}
			
			
			// Compute the ragdoll blend amount in the range 0...1
			float ragdollBlendAmount = 1.0f - (Time.time - _ragdollingEndTime - _mecanimToGetUpTransitionTime) / RagdollToMecanimBlendTime;
			ragdollBlendAmount = Mathf.Clamp01(ragdollBlendAmount);
			
			// In LateUpdate(), Mecanim has already updated the body pose according to the animations. 
			// To enable smooth transitioning from a ragdolled state to the animated state, we want to interpolate between the 
			// ragdolled using the last ragdoll pose while applying the Mecanim pose - interpoling every bone's position and rotation 
			// that was recorded when we finished ragdolling.
			
			foreach (BodyPart bodyPart in _bodyParts) {
				// Only the hips take a position blend; the other bones blend rotation only.
				if(bodyPart.transform != transform) {
					if(bodyPart.transform == _anim.GetBoneTransform(HumanBodyBones.Hips)) {
						bodyPart.transform.position = Vector3.Lerp(bodyPart.transform.position, bodyPart.storedPosition, ragdollBlendAmount);					
					}
					bodyPart.transform.rotation = Quaternion.Slerp(bodyPart.transform.rotation, bodyPart.storedRotation, ragdollBlendAmount);
				}
			}
			
			// If the ragdoll blend amount has decreased to zero, move to animated state
			if(ragdollBlendAmount == 0) {
				_state = RagdollState.animated;
				return;
			}
		}

	}
}
