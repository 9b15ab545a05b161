// Stand-in for UnityEngine.Material and UnityEngine.Texture (Unity engine): holders of a material's colours, floats and texture placement; keywords are not kept (nothing reads them).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Colours and floats are kept per property name, with no shader behind them.
    /// </summary>
    public class Material : Object
    {
        Dictionary<string, Color> colors = new Dictionary<string, Color>();
        Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// Unity has no parameterless constructor.
        /// </summary>
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
        }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = new Vector2(1f, 1f);

        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : Color.white;
        public void SetColor(string name, Color value) { colors[name] = value; }
        public float GetFloat(string name) => floats.TryGetValue(name, out float f) ? f : 0f;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void EnableKeyword(string keyword) { }
    }

    public class Texture : Object
    {
    }
}
