// Stand-in for the Unity engine's uGUI Selectable family (Selectable, SpriteState, Button, InputField):
// holds interactable, the sprite swap set and the target graphic; Button keeps its onClick event,
// which the host invokes for a click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public struct SpriteState
    {
        public Sprite highlightedSprite;
        public Sprite pressedSprite;
        public Sprite disabledSprite;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public SpriteState spriteState;
        public Graphic targetGraphic;

        /// <summary>
        /// With no target graphic set, takes the object's own Image, as a button made in the editor
        /// points at the Image beside it.
        /// </summary>
        protected void Awake()
        {
            if (targetGraphic == null)
            {
                targetGraphic = GetComponent<Image>();
            }
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
