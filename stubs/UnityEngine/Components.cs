// Stand-in for the Unity engine and its ad service, not them: camera, physics, rendering, audio,
// animation, navigation and ads, as far as the scripts call them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // An orthographic camera: the screen centre is the camera's position, and orthographicSize
    // is half the screen height in world units.
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float PixelsPerUnit { get { return Screen.height / (2 * orthographicSize); } }

        /// <summary>
        /// Treats every camera as orthographic whatever orthographic says, unlike Unity, which
        /// projects perspective cameras through their field of view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * new Vector3((position.x - Screen.width / 2f) / PixelsPerUnit, (position.y - Screen.height / 2f) / PixelsPerUnit, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(local.x * PixelsPerUnit + Screen.width / 2f, local.y * PixelsPerUnit + Screen.height / 2f, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
        }
    }

    // Colliders are boxes of the given size around their object's world position.
    public class Collider : Component
    {
        public bool enabled = true;
        public Vector3 size = Vector3.one;
    }

    public class BoxCollider : Collider
    {
    }

    /// <summary>
    /// Here a mesh collider is a box of size, unlike Unity, where it follows its mesh and has no
    /// size.
    /// </summary>
    public class MeshCollider : Collider
    {
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform { get { return ReferenceEquals(collider, null) ? null : collider.transform; } }
    }

    public static class Physics
    {
        // The nearest enabled collider on an active object that the ray crosses.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (Collider c in Object.FindObjectsOfType<Collider>())
            {
                float distance;
                if (c.enabled && Crosses(ray, c.transform.position, c.size, out distance) && (ReferenceEquals(hitInfo.collider, null) || distance < best))
                {
                    best = distance;
                    hitInfo.collider = c;
                }
            }
            return !ReferenceEquals(hitInfo.collider, null);
        }

        /// <summary>
        /// Boxes stay axis-aligned and ignore the object's rotation and scale, unlike Unity's
        /// colliders.
        /// </summary>
        static bool Crosses(Ray ray, Vector3 centre, Vector3 size, out float distance)
        {
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] c = { centre.x, centre.y, centre.z };
            float[] h = { size.x / 2, size.y / 2, size.z / 2 };
            float near = 0;
            float far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-6f)
                {
                    if (Math.Abs(o[i] - c[i]) > h[i])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (c[i] - h[i] - o[i]) / d[i];
                float t2 = (c[i] + h[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class AudioClip : Object
    {
    }

    // Sounds are recorded for the host, not played.
    public class AudioSource : Behaviour
    {
        public float time;

        public void PlayOneShot(AudioClip clip)
        {
            if (enabled && gameObject.activeInHierarchy && clip)
            {
                Host.Sounds.Add(clip.name);
                Host.Print("[sound] " + clip.name);
            }
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>
        /// The value is only stored; no state machine or animation runs, unlike Unity's Animator.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }
}

namespace UnityEngine.AI
{
    // Walks its object straight to the destination at its speed.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        bool walking;
        Vector3 destination;

        /// <summary>
        /// Always true and computes no path, unlike Unity, where it returns false when the target
        /// can't be placed on the navigation mesh.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            walking = true;
            return true;
        }

        void Update()
        {
            if (!walking)
            {
                return;
            }
            Vector3 left = destination - transform.position;
            float step = speed * Time.deltaTime;
            if (left.magnitude <= step)
            {
                transform.position = destination;
                walking = false;
                return;
            }
            transform.position = transform.position + left / left.magnitude * step;
        }
    }
}

namespace UnityEngine.Advertisements
{
    // Stand-in for the ad service: shows nothing and records that an ad was shown.
    public static class Advertisement
    {
        public static bool IsReady()
        {
            // Always ready here, unlike Unity Ads, which reports false until an ad has loaded.
            return true;
        }

        public static void Show()
        {
            Host.AdsShown++;
            Host.Print("[ad] shown");
        }
    }
}

namespace UnityEngine.UI
{
    // Declared so that the scripts' using resolves; they call nothing in it.
    internal static class Declared
    {
    }
}
