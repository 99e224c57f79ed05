// Stand-in for the Unity engine's Animator: no animation runs; the scripts only switch it on and off
// through Behaviour.enabled.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
