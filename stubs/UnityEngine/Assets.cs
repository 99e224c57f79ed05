// Stand-in for the Unity engine's asset types (Material, Texture, Texture2D, Sprite, AudioClip):
// blank assets that carry only the values the scripts set or read.
namespace UnityEngine
{
    public class Material : Object
    {
        public Texture mainTexture;

        // The renderer that made this material as its own (Renderer.material).
        internal Renderer m_Owner;

        public Material()
        {
        }

        public Material(Material source)
        {
            m_Name = source.name + " (Instance)";
            mainTexture = source.mainTexture;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Sprite : Object
    {
        Texture2D m_Texture;
        Rect m_Rect;

        public Texture2D texture
        {
            get { return m_Texture; }
        }

        /// <summary>The sprite's area on its texture, in pixels (empty for a blank sprite).</summary>
        public Rect rect
        {
            get { return m_Rect; }
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.m_Texture = texture;
            sprite.m_Rect = rect;
            return sprite;
        }
    }

    public class AudioClip : Object
    {
    }
}
