using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The parts the scenes hold that run on their own: the reverse lights, the depot grapples, the
/// reward counter, the ragdoll of the world's character. (The beacons are switched in WorldTests
/// W9, the press in W2.)
/// </summary>
[Collection("engine")]
public class PartsTests
{
	[Fact]
	public void TheReverseLightsComeOnInReverseAndFadeInDrive()
	{
		TestGame.Enter();
		Material mat = TestGame.Truck.GetComponent<ReverseLights>().ReverseMat;
		Assert.Equal(0.01f, mat.GetFloat("_Intensity"), 3);
		TestGame.Click("Reverse");
		Assert.True(mat.GetFloat("_Intensity") >= 1.01f);
		TestGame.Click("Drive");
		Assert.True(mat.GetFloat("_Intensity") <= 0.01f);
	}

	[Fact]
	public void TheDepotGrapplesCarryGarbageWhileThePlantHoldsSome()
	{
		TestGame.Start();
		Dictionary<string, object> plant = new Dictionary<string, object>();
		plant.Add("Time", SSTools.Seconds());
		plant.Add("Amount", 1000.0);
		ProcessingPlant.Instance.Deserialize(plant);
		DepotGrappleHelper grapple = GameObject.Find("GrappleA").GetComponent<DepotGrappleHelper>();
		Animator anim = grapple.GetComponent<Animator>();
		for (int i = 0; i < 120 && !anim.GetCurrentAnimatorStateInfo(0).IsName("Load"); i++)
			Engine.Frame(1f / 30);
		Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Load"));
		// It moves to the pile, then grabs at 1.2 s.
		Engine.Run(0.5f);
		Assert.True(grapple.MovingAudio.isPlaying);
		Engine.Run(0.9f);
		Assert.True(grapple.LoadedGrapple.activeSelf);
		Assert.False(grapple.EmptyGrapple.activeSelf);
		// Dropped in the furnace before the grapple returns.
		for (int i = 0; i < 120 && !anim.GetCurrentAnimatorStateInfo(0).IsName("Return"); i++)
			Engine.Frame(1f / 30);
		Assert.False(grapple.LoadedGrapple.activeSelf);
		Assert.True(grapple.EmptyGrapple.activeSelf);
	}

	[Fact]
	public void TheRewardCounterCountsEitherWayAndCountsTheAdMoneyOnFromAZeroReward()
	{
		TestGame.Enter();
		RewardUI reward = GameObject.Find("HUD").GetComponent<GameMenuHelper>().Reward;
		// A zero reward is counted at once, so the ad money counts on from it.
		reward.Show(100, true, 0, 10, 5, 0, "jobs", 0, 1, null, null);
		reward.UpdateAdStatus(true, 100, true);
		Engine.Run(5.5f);
		Assert.Equal("100", reward.Reward.ActiveValue.text);

		// A count down takes the same time as a count up.
		bool done = false;
		reward.Mileage.ValueBegin = 100;
		reward.Mileage.ValueEnd = 0;
		reward.Mileage.PlayProgress(() => done = true);
		Engine.Run(5.5f);
		Assert.Equal("0", reward.Mileage.ActiveValue.text);
		Assert.True(done);
	}

	[Fact]
	public void TheCharacterIsAnimatedUntilItFallsAsARagdoll()
	{
		TestGame.Enter();
		RagdollHelper character = GameObject.Find("Character").GetComponent<RagdollHelper>();
		Rigidbody head = GameObject.Find("Head").GetComponent<Rigidbody>();
		Assert.Equal("Hips", character.SkeletonRoot.name);
		Assert.True(head.isKinematic);

		character.Ragdolled = true;
		character.AddForce(Vector3.up, "Head");
		Engine.Run(0.5f);
		Assert.False(character.Animator.enabled);
		Assert.True(head.velocity.y > 0);

		character.Ragdolled = false;
		Assert.True(character.Animator.enabled);
		Assert.True(head.isKinematic);
	}
}
