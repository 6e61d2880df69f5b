// Stand-in for UnityEngine.Material (Unity engine rendering): a shader and a main texture; colours set
// on it are not kept; nothing is drawn.
namespace UnityEngine
{
    public class Material : Object
    {
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            mainTexture = source.mainTexture;
            name = source.name;
        }

        public void SetColor(string name, Color value) { }
    }
}
