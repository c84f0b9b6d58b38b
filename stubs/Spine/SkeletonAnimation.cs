// Stand-in for the Spine runtime's SkeletonAnimation component (the Spine runtime can't be had here).
// It draws nothing: it only keeps the animation the scripts set and the time scale.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour {
	public float timeScale = 1f;
	public Spine.AnimationState state = new Spine.AnimationState ();
}

namespace Spine {
	public class AnimationState {
		// Name of the animation last set, e.g. "run" or "dead".
		public string current;
		public bool loop;

		public void SetAnimation (int track, string name, bool loop) {
			current = name;
			this.loop = loop;
		}
	}
}
