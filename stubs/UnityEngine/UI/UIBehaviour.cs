// Stand-in for the Unity engine's UIBehaviour, the base of the uGUI components.
namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }
}
