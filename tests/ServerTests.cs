/*
 * Checks the /pay/ request against the local server, and the unlocking and serialising of
 * achievements. Send issues a request, runs 0.2 s of engine time so the answer arrives, and
 * returns what the callback caught, or null if nothing came.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("engine")]
public class ServerTests
{
	static APIResponse Send(APIManager api, string url, Dictionary<string, object> request)
	{
		APIResponse answer = null;
		api.SendRequest(url, request, r => answer = r);
		Engine.Run(0.2f);
		return answer;
	}

	[Fact]
	public void PayTakesFundsAndRefusesWithoutThem()
	{
		Engine.Reset();
		APIManager api = new GameObject("_GameData_").AddComponent<APIManager>();
		Engine.Frame(Host.FrameTime);

		APIResponse paid = Send(api, "/pay/", new Dictionary<string, object> { { "amount", 200 } });
		Assert.True(paid.IsResponseSuccess());
		// Paying 200 leaves 300, so the funds start at 500; the answer holds the number as a long.
		Assert.Equal(300L, paid.Dict["funds"]);
		Assert.Equal(300, api.Funds);

		// 1000 is more than the 300 left, so the request fails with errNoFunds and the funds stay
		// at 300.
		APIResponse refused = Send(api, "/pay/", new Dictionary<string, object> { { "amount", 1000 } });
		Assert.False(refused.IsResponseSuccess());
		Assert.Equal("errNoFunds", refused.Error);
		Assert.Equal(300, api.Funds);
	}
}

[Collection("engine")]
public class AchievementTests
{
	[Fact]
	public void ProgressUnlocksAndTheUnlockSurvivesSerialisation()
	{
		AchievementManager am = AchievementManager.Instance;
		am.Clear();
		am.Initialize(false);
		Achievement first = new Achievement_One();
		Assert.False(am.IsAchievementUnlocked(first));

		int unlocks = 0;
		// Counts how many times the unlock is announced.
		am.UnlockCallback = a => unlocks++;
		// A single container is enough to unlock the first achievement.
		am.AddProgress("containers", 1);
		Assert.True(am.IsAchievementUnlocked(first));
		// Later progress on the key does not announce the unlock again.
		am.AddProgress("containers", 1);
		am.UnlockCallback = null;
		Assert.Equal(1, unlocks);

		// The state makes a round trip through a JSON string, is cleared, then read back.
		string saved = MiniJSONSS.Json.Serialize(am.Serialize());
		am.Clear();
		Assert.False(am.IsAchievementUnlocked(first));
		am.DeSerialize(MiniJSONSS.Json.Deserialize(saved) as System.Collections.IDictionary);
		Assert.True(am.IsAchievementUnlocked(new Achievement_One()));
		// A new Achievement_One also reports itself unlocked after the reload.
		Assert.True(new Achievement_One().Unlocked);
	}
}
