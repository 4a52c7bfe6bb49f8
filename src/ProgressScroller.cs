using UnityEngine;
using static SSTools;

/// <summary>
/// Counts a label from ValueBegin to ValueEnd in steps with a scale pop, and can also drive a
/// progress slider.
/// </summary>
public class ProgressScroller : MonoBehaviour {
	
	public UILabel ActiveValue;
	public UISlider Progress;
	public int ProgressBegin;
	public int ProgressEnd;
	
	public int ValueBegin;
	public int ValueEnd;
	public float Duration = 5;
	public float StepDuration = 0.25f;
	public bool ShowSign = false;
	
	protected int _current;
	protected int _step;
	protected vp_Timer _timer;
	private TweenScale _tws;
	protected bool _init;
	private Callback _onCompleted;
	
	public void Awake() {
		Init();
	}
	
	private void Init() {
		if(_init) return;
		_init = true;
		if(ActiveValue == null) {
			ActiveValue = GetComponent<UILabel>();
		}
		ActiveValue.text = string.Empty;
		_tws = ActiveValue.GetComponent<TweenScale>();
	}
	
	public void PlayProgress(Callback completed = null) {
		
		Init();
		if(_timer != null) _timer.Cancel();
		_onCompleted = completed;
		
		int value = ValueEnd - ValueBegin;
		int steps = Mathf.RoundToInt(Duration/StepDuration);
		_tws.duration = StepDuration;
		// The step size fits the count into Duration, e.g. 0..1000 or 1000..0 over 5s/0.25s is 20
		// steps of 50; it is at least 1.
		_step = Mathf.Clamp(Mathf.CeilToInt(Mathf.Abs(value)/(float)steps),1,int.MaxValue);
		
		if(value < 0) {
			_step = -_step;
		}
		
		_current = ValueBegin;
		
		// When the values are equal there are no steps, so the final value is shown and the count
		// completes straight away.
		int count = Mathf.CeilToInt(value/(float)_step);
		if(count == 0) {
			ActiveValue.text = ((ShowSign ? (_current >= 0 ? "+" : string.Empty) : string.Empty ) + _current.ToString());
			if(_onCompleted != null) _onCompleted();
		}else {
			_timer = vp_Timer.In(StepDuration, OnStepCompleted, count, StepDuration);
		}
	}
	
	private void OnStepCompleted() {
		_current += _step;
		// Clamps at ValueEnd in the direction of the count.
		if(_step > 0 ? _current > ValueEnd : _current < ValueEnd) {
			_current = ValueEnd;
		}
		ActiveValue.text = ((ShowSign ? (_current >= 0 ? "+" : string.Empty) : string.Empty ) + _current.ToString());
		UpdateProgress();
		
		_tws.ResetToBeginning();
		_tws.PlayForward();
		
		if(_current == ValueEnd && _onCompleted != null) {
			// Cleared first: the callback may start the next count with a callback of its own.
			Callback completed = _onCompleted;
			_onCompleted = null;
			completed();
		}
	}
	
	public void Reset() {
		_current = 0;
		ValueBegin = 0;
		ValueEnd = 0;
		ActiveValue.text = string.Empty;
		_tws.ResetToBeginning();
		
		if(Progress && ProgressEnd != 0) {
			Progress.value = Mathf.Clamp01((ProgressBegin+_current)/(float)ProgressEnd);
		}
	}
	
	protected virtual void UpdateProgress() {
		if(!Progress) return;
		if(ProgressEnd == 0) return;
		Progress.value = Mathf.Clamp01((ProgressBegin+_current)/(float)ProgressEnd);
	}
}
