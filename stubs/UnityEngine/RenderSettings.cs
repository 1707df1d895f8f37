// Stand-in for UnityEngine's RenderSettings: the scene's skybox material (present from the start, so
// its tint can be set; nothing is drawn).
namespace UnityEngine
{
    public static class RenderSettings
    {
        public static Material skybox { get; set; } = new Material(Shader.Find("Skybox/6 Sided")) { name = "Skybox" };
    }
}
