// Stand-in for the Unity engine: the built-in components and assets that src/ and host/ call,
// holding their values; colliders, the nav agent and the animator do the little the game needs.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ExecuteInEditMode : Attribute { }
    public class HideInInspector : Attribute { }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; }

    public class Material : Object { }
    public class AudioClip : Object { }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect, textureRect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, textureRect = rect };
    }

    public struct CharacterInfo
    {
        public int index, advance;
        public Rect uv, vert;
    }

    public class Font : Object
    {
        public CharacterInfo[] characterInfo;
    }

    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1, 1);
        public Material material;
        public Material sharedMaterial { get => material; set => material = value; }
    }

    public class LineRenderer : Behaviour
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public AudioClip clip;
        bool playing;
        public bool isPlaying => playing && enabled;
        public void Play() => playing = enabled;
        public void Stop() => playing = false;
    }

    // Every collider is a sphere of this radius around its transform's position.
    public class Collider : Behaviour
    {
        public bool isTrigger;
        public float radius = 0.5f;
    }

    public class SphereCollider : Collider { }
    public class CapsuleCollider : Collider { }
    public class Rigidbody : Component { }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length = 1;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    // While a bool is true the clip of that name loops at speed and sends its events. A trigger
    // takes the animator to the state of that name for good (as Die does), and the clips stop.
    public class Animator : Behaviour
    {
        public float speed = 1;
        public AnimationClip[] clips = new AnimationClip[0];
        Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        Dictionary<string, float> times = new Dictionary<string, float>();
        string triggered;

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetTrigger(string name) => triggered = name;

        internal void Advance()
        {
            if (triggered != null)
                return;
            foreach (AnimationClip clip in clips)
            {
                if (!parameters.GetValueOrDefault(clip.name))
                {
                    times.Remove(clip.name);
                    continue;
                }
                float from = times.GetValueOrDefault(clip.name), to = from + Time.deltaTime * speed;
                times[clip.name] = to % clip.length;
                foreach (AnimationEvent e in clip.events)
                    for (float t = e.time; t <= to; t += clip.length)
                        if (t > from)
                            gameObject.SendMessage(e.functionName);
            }
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main;
        public Camera() => main = this;

        // Top-down: world x and z become the screen's x and y, 40 pixels a unit, around the middle
        // of a 1920 by 1080 screen.
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(960 + (p.x - transform.position.x) * 40, 540 + (p.z - transform.position.z) * 40, p.y);
    }

    public static class Gizmos
    {
        public static Color color;
        public static List<string> drawn = new List<string>();
        public static void DrawWireSphere(Vector3 center, float radius) => drawn.Add($"wire sphere at {center} radius {radius:F2} colour {color}");
    }
}

namespace UnityEngine.AI
{
    // Moves its transform straight to the destination, turning its yaw the way it goes.
    public class NavMeshAgent : Behaviour
    {
        public float speed;
        public bool isStopped;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Move()
        {
            if (isStopped || destination == null)
                return;
            Vector3 way = destination.Value - transform.position;
            way.y = 0;
            float step = speed * Time.deltaTime, distance = way.magnitude;
            if (distance < 1e-4f || step <= 0)
                return;
            transform.LookAt(destination.Value);
            transform.position += distance <= step ? way : way * (step / distance);
        }
    }

    public class NavMeshObstacle : Behaviour { }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
    }
}
