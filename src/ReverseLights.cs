/*
 * Brightens a reverse-light material while the drivetrain is in its reverse gear and dims it back
 * otherwise. The material's "_Intensity" value is ramped between a base level and one unit above
 * it.
 */
using UnityEngine;

public class ReverseLights : MonoBehaviour {
	
	[HideInInspector]
	public Drivetrain drivetrain;
	
	public Material ReverseMat;
	public float InitialIntensity;
	
	private float startValue;
	private float intensityValue;
	
	// Use this for initialization
	void Awake () {
		drivetrain = transform.GetComponent<Drivetrain>();
		// A zero InitialIntensity keeps the material's own intensity as the base; any other value
		// is written into the material.
		if(ReverseMat && InitialIntensity == 0) {
			startValue = ReverseMat.GetFloat("_Intensity");
		}else {
			startValue = InitialIntensity;
			if(ReverseMat) {
				ReverseMat.SetFloat("_Intensity",startValue);
			}
		}
		intensityValue = startValue;
	}
	
	public void Initialize(Material mat) {
		ReverseMat =  mat;
		if(InitialIntensity == 0) {
			intensityValue = mat.GetFloat("_Intensity");
		}else {
			intensityValue = InitialIntensity;
			ReverseMat.SetFloat("_Intensity",intensityValue);
		}
		startValue = intensityValue;
	}
	
	void FixedUpdate () {
		if(ReverseMat) {
			if(drivetrain.firstReverse == drivetrain.gear) { 
				if(intensityValue < startValue+1) {
					// Changes at 10 units per second, so a full swing of one unit takes about 0.1
					// s.
					intensityValue += Time.deltaTime/0.1f;
					ReverseMat.SetFloat("_Intensity",intensityValue);
				}
			}else {
				if(intensityValue > startValue) {
					intensityValue -= Time.deltaTime/0.1f;
					ReverseMat.SetFloat("_Intensity",intensityValue);
				}
			}
		}
	}
}
