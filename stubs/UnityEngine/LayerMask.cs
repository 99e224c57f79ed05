// Stand-in for the Unity engine's LayerMask layer names: with no project settings, each layer name
// gets one stable number the first time it is asked for ("Default" is 0, the others count up from 8,
// the first user layer).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int> { { "Default", 0 } };
        static readonly Dictionary<int, string> s_Names = new Dictionary<int, string> { { 0, "Default" } };
        static int s_Next = 8;

        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!s_Layers.TryGetValue(layerName, out layer))
            {
                layer = s_Next++;
                s_Layers[layerName] = layer;
                s_Names[layer] = layerName;
            }
            return layer;
        }

        public static string LayerToName(int layer)
        {
            string layerName;
            return s_Names.TryGetValue(layer, out layerName) ? layerName : "";
        }
    }
}
