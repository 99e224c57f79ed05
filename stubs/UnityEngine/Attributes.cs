// Stand-in for the Unity engine's field attributes: SerializeField makes a private field serialized,
// HideInInspector hides a field from the editor, so no scene sets it (the placeholders honour both).
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
