// Stand-in for the Unity engine's uGUI CanvasScaler: holds the reference resolution and the
// width-or-height match the scripts set; nothing is scaled.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800f, 600f);
        public float matchWidthOrHeight;
    }
}
