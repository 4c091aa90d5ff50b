/*
 * Defines a Timeline clip that carries flipX and flipY settings: each clip holds a behaviour
 * template, and CreatePlayable builds a ScriptPlayable from that template in the given graph.
 */
using System;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
public class SpineSkeletonFlipBehaviour : PlayableBehaviour
{

	public bool flipX;
	public bool flipY;
}


[Serializable]
public class SpineSkeletonFlipClip : PlayableAsset, ITimelineClipAsset {
	public SpineSkeletonFlipBehaviour template = new SpineSkeletonFlipBehaviour ();

	public ClipCaps clipCaps {
		// No blending, looping or other clip capabilities are offered to the Timeline editor.
		get { return ClipCaps.None; }
	}

	public override Playable CreatePlayable (PlayableGraph graph, UnityEngine.GameObject owner) {
		return ScriptPlayable<SpineSkeletonFlipBehaviour>.Create (graph, template);
	}
}
