// Stand-in for UnityEngine's MeshRenderer: a Renderer for a mesh (nothing is drawn).
namespace UnityEngine
{
    public class MeshRenderer : Renderer { }
}
