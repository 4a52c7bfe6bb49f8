/*
 * Result panel that counts up the reward, mileage, fuel, bonus and challenge values, then pays out
 * when OK is pressed. Money from watching an ad is added through UpdateAdStatus. The reward
 * counter then counts on from the previous total, either straight away or when its running count
 * finishes.
 */
using UnityEngine;
using static SSTools;

public class RewardUI : MonoBehaviour {
	
	public UILabel AdLbl;
	public ProgressScroller Reward;
	public ProgressScroller Mileage;
	public ProgressScroller Fuel;
	public ProgressScroller Bonus;
	public ProgressScroller Challenge;
	public UILabel ChallengeText;
	
	/// <summary>
	/// Set by Hide; it blocks a second payout and stops further reward counts.
	/// </summary>
	private bool _done;
	private bool _animDone;
	private int _baseReward;
	private int _admoney;
	
	
	private Callback _onAdCallback;
	private CallbackArg _onOkCallback;
	
	public void OnOk() {
		if(_done) return;
		if(_onOkCallback != null) {
			// Pays ad money even if its count has not been shown yet.
			_onOkCallback(_baseReward+_admoney);
		}
		Hide();
	}
	
	private void Hide() {
		
		TweenAlpha ta = GetComponent<TweenAlpha>();
		// Show clears this handler, so a fade-in never triggers the deactivation.
		ta.SetOnFinished(()=>{
			gameObject.SetActive(false);
		});
		ta.PlayReverse();
		_done =true;
	}
	
	public void OnBonus() {
		if(_onAdCallback != null) {
			_onAdCallback();
		}
	}
	
	
	public void Show(int adValue, bool ads, int reward, int distance, int fuel, int bonus, string cobj, int cbase, int cchange, CallbackArg okCallback, Callback adCallback) {
		_done = false;
		_admoney = 0;
		_baseReward = reward;
		_animDone = false;
		_onAdCallback = adCallback;
		_onOkCallback = okCallback;
		Reward.ValueBegin = 0;
		Reward.ValueEnd = reward;
		Mileage.ValueBegin = 0;
		Mileage.ValueEnd = distance;
		Fuel.ValueBegin = 0;
		Fuel.ValueEnd = fuel;
		Bonus.ValueBegin = 0;
		Bonus.ValueEnd = bonus;
		
		if(cobj == "weight") {
			// Large weight changes are shown in tonnes using integer division. For example, a base
			// of 12500 and a change of 3000 count from 12 to 15.
			if(cchange > 2000) {
				ChallengeText.text = "Challenge (t):";
				cbase /= 1000;
				cchange/=1000;
			}else {
				ChallengeText.text = "Challenge (kg):";
			}
		}else if(cobj == "jobs") {
			ChallengeText.text = "Challenge (jobs):";
		}else if(cobj == "distance") {
			ChallengeText.text = "Challenge (km):";
		}else{
			ChallengeText.text = "Challenge:";
		}
		
		Challenge.ValueBegin = cbase;
		Challenge.ValueEnd = cbase+cchange;
		// A zero or negative change shows "-" and no count.
		if(cchange > 0) {
			Challenge.PlayProgress();
			
		}else {
			Challenge.ActiveValue.text = "-";
		}
		
		Reward.PlayProgress(OnRewardCompleted);
		Mileage.PlayProgress();
		Fuel.PlayProgress();
		Bonus.PlayProgress();
		gameObject.SetActive(true);
		AdLbl.text = (ads ? "View ad to receive $"+adValue : "Free money not available!");
		
		UIButton button = AdLbl.GetComponentInParent<UIButton>();
		button.isEnabled = ads;
		TweenAlpha ta = GetComponent<TweenAlpha>();
		ta.onFinished.Clear();
		ta.value = 0;
		ta.PlayForward();
	}
	
	public void UpdateAdStatus(bool ads, int adValue, bool reward) {
		AdLbl.text = (ads ? "View ad to receive $"+adValue : "Free money not available!");
		
		UIButton button = AdLbl.GetComponentInParent<UIButton>();
		button.isEnabled = ads;
		if(reward) {
			_admoney+=adValue;
			// If the reward count already finished, the ad money is counted now. Otherwise
			// OnRewardCompleted picks it up when the count ends.
			if(_animDone) {
				OnRewardCompleted();
			}
		}
	}
	
	
	private void OnRewardCompleted() {
		if(_done) return;
		if(_admoney > 0) {
			// Counts on from the shown total. For example, a base of 500 with 100 of ad money
			// counts from 500 to 600 and makes 600 the new base.
			Reward.ValueBegin = _baseReward;
			Reward.ValueEnd = _admoney+_baseReward;
			_baseReward+=_admoney;
			_admoney = 0;
			_animDone = false;
			Reward.PlayProgress(OnRewardCompleted);
		}else {
			_animDone = true;
		}
		
	}
}
