// Stand-in for the Unity engine's uGUI ScrollRect: nothing scrolls by itself; it holds its velocity,
// which StopMovement clears.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        public Vector2 velocity;

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }
    }
}
