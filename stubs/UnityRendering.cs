// Stand-in for Unity's rendering types (UnityEngine.Camera, Material, MeshRenderer, Texture,
// ParticleSystem): nothing is drawn; they keep the values the game sets.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // A plain top-down projection: screen (x, y) is ground (x, z).
    public class Camera : Behaviour
    {
        public int cullingMask = -1;

        public static Camera main => Engine.objects.Where(o => o.activeInHierarchy && o.tag == "MainCamera")
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 position) => new Ray(new Vector3(position.x, 1000, position.y), Vector3.down);
        public Vector3 WorldToViewportPoint(Vector3 position) => new Vector3(position.x, position.z, 0);
    }

    public class Material
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public float GetFloat(string name) => floats.TryGetValue(name, out var value) ? value : 0;
        public void SetFloat(string name, float value) => floats[name] = value;
        /// <summary>
        /// The offset is dropped and can't be read back, while Unity's Material keeps it.
        /// </summary>
        public void SetTextureOffset(string name, Vector2 value) { }
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();
    }

    public class Texture : Object { }

    public class ParticleSystem : Component
    {
        MinMaxCurve rate;

        public EmissionModule emission => new EmissionModule { system = this };

        public struct EmissionModule
        {
            internal ParticleSystem system;
            public MinMaxCurve rateOverTime { get => system.rate; set => system.rate = value; }
        }

        public struct MinMaxCurve
        {
            public float constant;
        }
    }
}
