// Stand-in for UnityEngine.MeshRenderer (Unity engine rendering): draws the MeshFilter's mesh; state only.
namespace UnityEngine
{
    public class MeshRenderer : Renderer
    {
    }
}
