// Stand-in for spine-unity's SkeletonAnimation component, in the global namespace as spine-unity had it
// before its move into Spine.Unity: a SkeletonRenderer with an animation state.

public class SkeletonAnimation : SkeletonRenderer, Spine.Unity.IAnimationStateComponent
{
	/// <summary>
	/// Made with the component, so it is there however the component was created. Not serialized:
	/// a copied component gets a state of its own.
	/// </summary>
	[System.NonSerialized]
	public Spine.AnimationState state = new Spine.AnimationState();

	public Spine.AnimationState AnimationState
	{
		get { return state; }
	}
}
