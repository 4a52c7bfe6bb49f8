// Stand-in for Unity's UnityEngine.Animator (engine not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A state machine the host sets up where a controller would be: states with a length and
	/// events (AddState, AddEvent), transitions on a condition or at the end of a state
	/// (AddTransition), and parameters. Every live animator advances once a frame after Update by
	/// the scaled frame time; it stays in a state once past its end unless a transition leaves.
	/// </summary>
	public class Animator : Behaviour
	{
		static List<Animator> _all = new List<Animator>();
		static bool _hooked;

		List<AnimatorState> _states = new List<AnimatorState>();
		List<AnimatorTransition> _transitions = new List<AnimatorTransition>();

		/// <summary>Index in _states (an index, so a clone's copy points into its own list).</summary>
		int _current;
		float _time;
		int _nextEvent;
		Dictionary<string, bool> _bools = new Dictionary<string, bool>();
		Dictionary<string, float> _floats = new Dictionary<string, float>();

		public Animator()
		{
			_all.Add(this);
			if (!_hooked) {
				_hooked = true;
				Engine.OnUpdate += AdvanceAll;
			}
		}

		/// <summary>Host: adds a state; the first one added is the default state.</summary>
		public void AddState(string name, float length)
		{
			AnimatorState s = new AnimatorState();
			s.Name = name;
			s.Length = length;
			_states.Add(s);
		}

		/// <summary>Host: from one state to another when the condition holds, or (when null) at the end of the state.</summary>
		public void AddTransition(string from, string to, Func<Animator, bool> when)
		{
			AnimatorTransition t = new AnimatorTransition();
			t.From = from;
			t.To = to;
			t.When = when;
			_transitions.Add(t);
		}

		/// <summary>Host: SendMessage(method) on this object when the state's time passes time (seconds).</summary>
		public void AddEvent(string state, float time, string method)
		{
			AnimatorState s = FindState(state);
			AnimatorEvent e = new AnimatorEvent();
			e.Time = time;
			e.Method = method;
			int i = 0;
			while (i < s.Events.Count && s.Events[i].Time <= time)
				i++;
			s.Events.Insert(i, e);
		}

		AnimatorState FindState(string name)
		{
			return _states.Find(s => s.Name == name);
		}

		AnimatorState Current
		{
			get { return _states.Count > 0 ? _states[_current] : null; }
		}

		/// <summary>Starts the state from its beginning; an unknown name changes nothing, as in Unity.</summary>
		public void Play(string stateName)
		{
			int i = _states.FindIndex(s => s.Name == stateName);
			if (i < 0)
				return;
			_current = i;
			_time = 0f;
			_nextEvent = 0;
		}

		public void SetBool(string name, bool value)
		{
			_bools[name] = value;
		}

		public bool GetBool(string name)
		{
			bool value;
			return _bools.TryGetValue(name, out value) && value;
		}

		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return _floats.TryGetValue(name, out value) ? value : 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimatorState s = Current;
			if (s == null)
				return new AnimatorStateInfo(null);
			return new AnimatorStateInfo(s.Name);
		}

		/// <summary>The bone of a humanoid rig: the descendant named after it (e.g. "Hips"), or null.</summary>
		public Transform GetBoneTransform(HumanBodyBones humanBoneId)
		{
			return FindDescendant(transform, humanBoneId.ToString());
		}

		static Transform FindDescendant(Transform parent, string name)
		{
			for (int i = 0; i < parent.childCount; i++) {
				Transform child = parent.GetChild(i);
				if (child.name == name)
					return child;
				Transform found = FindDescendant(child, name);
				if (found != null)
					return found;
			}
			return null;
		}

		static void AdvanceAll()
		{
			_all.RemoveAll(a => !a);
			foreach (Animator a in _all.ToArray()) {
				if (a && a.isActiveAndEnabled)
					a.Advance(Time.deltaTime);
			}
		}

		/// <summary>Fires the events the state's time passes, then takes the first transition that holds.</summary>
		void Advance(float dt)
		{
			AnimatorState s = Current;
			if (s == null)
				return;
			_time += dt;
			while (_nextEvent < s.Events.Count && s.Events[_nextEvent].Time <= _time) {
				AnimatorEvent e = s.Events[_nextEvent];
				_nextEvent++;
				gameObject.SendMessage(e.Method);
				if (!this || Current != s)
					return;
			}
			foreach (AnimatorTransition t in _transitions) {
				if (t.From != s.Name)
					continue;
				if (t.When != null ? t.When(this) : _time >= s.Length) {
					Play(t.To);
					return;
				}
			}
		}
	}
}
