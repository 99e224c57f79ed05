// Stand-in for spine-unity's Spine.Unity.IAnimationStateComponent: a component that holds an animation
// state (SkeletonAnimation is one).
namespace Spine.Unity
{
	public interface IAnimationStateComponent
	{
		AnimationState AnimationState { get; }
	}
}
