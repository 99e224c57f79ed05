// Stand-in for the Unity engine's renderers (Renderer, SpriteRenderer, MeshRenderer), TextMesh and
// ParticleSystem: nothing is drawn, each holds the state the scripts set and read.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        public int sortingOrder;

        Material m_Material;

        /// <summary>
        /// The renderer's own material: made on first use as a copy of the shared one (or a new
        /// material when there is none), as Unity instantiates it, and then the shared one too. A
        /// renderer copied by Instantiate makes its own in turn.
        /// </summary>
        public Material material
        {
            get
            {
                if (m_Material == null || !ReferenceEquals(m_Material.m_Owner, this))
                {
                    m_Material = sharedMaterial != null ? new Material(sharedMaterial) : new Material();
                    m_Material.m_Owner = this;
                    sharedMaterial = m_Material;
                }
                return m_Material;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
    }
}
