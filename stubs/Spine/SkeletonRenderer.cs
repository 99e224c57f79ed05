// Stand-in for spine-unity's SkeletonRenderer component, in the global namespace as spine-unity had it
// before its move into Spine.Unity: only the skin name a skeleton starts with.
using UnityEngine;

public class SkeletonRenderer : MonoBehaviour
{
	/// <summary>Read when the skeleton is set up, so callers set it before activating the object.</summary>
	public string initialSkinName;
}
