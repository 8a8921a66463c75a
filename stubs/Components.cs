// Stand-in for the Unity engine, not the engine: cameras, the ray test, movement, animation state and meshes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : MonoBehaviour
    {
        /// <summary>
        /// This is the first active Camera in creation order, whatever its tag, whereas Unity's
        /// main is the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => FindObjectOfType<Camera>();

        // A 60 degree vertical field of view at a fixed 16:9 aspect.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float height = 2 * p.z * MathF.Tan(MathF.PI / 6), width = height * 16 / 9;
            return new Vector3(0.5f + p.x / width, 0.5f + p.y / height, p.z);
        }
    }

    public class BoxCollider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Transform transform { get; internal set; }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only Default, layer 0, is known here, so any other layer name adds nothing to the mask.
        /// </summary>
        static readonly string[] layers = { "Default" };

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames)
            {
                int layer = Array.IndexOf(layers, layerName);
                mask |= layer < 0 ? 0 : 1 << layer;
            }
            return mask;
        }
    }

    public static class Physics
    {
        // Against active box colliders only, each an axis-aligned box placed by its transform's position and scale.
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                Vector3 scale = box.transform.localScale;
                Vector3 center = box.transform.position + Vector3.Scale(box.center, scale), half = Vector3.Scale(box.size, scale) / 2;
                float near = 0, far = maxDistance;
                for (int axis = 0; axis < 3; axis++)
                {
                    float offset = origin[axis] - center[axis], extent = MathF.Abs(half[axis]);
                    if (MathF.Abs(direction[axis]) < 1e-8f)
                    {
                        far = MathF.Abs(offset) > extent ? -1 : far;
                        continue;
                    }
                    float t1 = (-extent - offset) / direction[axis], t2 = (extent - offset) / direction[axis];
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (near <= far && (layerMask & (1 << box.gameObject.layer)) != 0)
                {
                    hits.Add(new RaycastHit { transform = box.transform });
                }
            }
            return hits.ToArray();
        }
    }

    public class CharacterController : Component
    {
        // No colliders: the scene's floor is the plane y = 0.
        public void Move(Vector3 motion)
        {
            Vector3 next = transform.position + motion;
            transform.position = new Vector3(next.x, MathF.Max(next.y, 0), next.z);
        }
    }

    public class Animator : Component
    {
        public float speed = 1;
        internal string state = "";
        internal Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// Play only records the state name; no clips or transitions run, unlike Unity's Animator.
        /// </summary>
        public void Play(string stateName) => state = stateName;

        public void SetBool(string name, bool value) => bools[name] = value;

        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        internal override Component CloneFor(GameObject owner)
        {
            Animator copy = (Animator)base.CloneFor(owner);
            copy.bools = new Dictionary<string, bool>(bools);
            return copy;
        }
    }

    public class Material
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Color[] colors = new Color[0];
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }
}
