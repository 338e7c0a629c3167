// Stand-in for the engine's animation (UnityEngine): the legacy Animation component with its named
// states, and the Animator with its parameters and a current state that the host sets. Nothing moves.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2 }

	public class AnimationState
	{
		public float time;
		public float speed = 1f;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled;
	}

	public class AnimationClip : Object {}

	public class Animation : Behaviour, IEnumerable
	{
		public WrapMode wrapMode;
		public AnimationClip clip; // the default clip, played by Play()
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		// The stand-in has no clip assets: every clip name asked for has a state.
		public AnimationState this[string name] {
			get {
				AnimationState state;
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
				return state;
			}
		}

		public IEnumerator GetEnumerator() { return states.Values.ToList().GetEnumerator(); }

		public bool Play()
		{
			if (!clip) return false;
			CrossFade(clip.name, 0f);
			return true;
		}

		// Fades to the clip (at once here), stopping the others on its layer.
		public void CrossFade(string name) { CrossFade(name, 0.3f); }
		public void CrossFade(string name, float fadeLength)
		{
			AnimationState target = this[name];
			foreach (AnimationState s in states.Values)
				if (s != target && s.layer == target.layer) s.enabled = false;
			target.enabled = true;
		}

		public bool IsPlaying(string name) { AnimationState s; return states.TryGetValue(name, out s) && s.enabled; }

		public void Stop()
		{
			foreach (AnimationState s in states.Values) { s.enabled = false; s.time = 0; }
		}

		// States are not copied by Instantiate: a copy builds its own.
		protected internal override void OnAttach() { states = new Dictionary<string, AnimationState>(); }
	}

	public struct AnimatorStateInfo
	{
		string fullName;
		internal AnimatorStateInfo(string fullName) { this.fullName = fullName ?? ""; }
		public int nameHash { get { return (fullName ?? "").GetHashCode(); } }
		// Names are full paths, e.g. "Base Layer.KnightIdle".
		public bool IsName(string name) { return name == (fullName ?? ""); }
	}

	public class Animator : Behaviour
	{
		// Stand-in: the state the base layer is in, as a full path; the host sets it.
		public string currentState = "";
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && v is bool && (bool)v; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(layerIndex == 0 ? currentState : "");
		}

		// Parameters start from their defaults on a copy made by Instantiate.
		protected internal override void OnAttach() { parameters = new Dictionary<string, object>(); }
	}
}
