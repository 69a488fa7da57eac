// Stand-in for the Unity engine (UnityEngine): cameras, canvases, renderers, animators, audio and
// colliders. Nothing is drawn or heard; the components hold their settings, a camera converts
// between screen pixels and world units with orthographic math, an animator remembers its
// parameters and last trigger, and an audio source is playing from Play until Stop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private float m_OrthographicSize = 5f;

        // The first active, enabled camera on an object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.LiveGameObjects())
                {
                    if (go.tag != "MainCamera" || !go.activeInHierarchy)
                        continue;
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && camera.enabled)
                        return camera;
                }
                return null;
            }
        }

        // Half the height of the view in world units.
        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public int pixelWidth
        {
            get { return Screen.width; }
        }

        public int pixelHeight
        {
            get { return Screen.height; }
        }

        // The screen centre is the camera's position; z is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unitsPerPixel = 2f * m_OrthographicSize / pixelHeight;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - pixelWidth * 0.5f) * unitsPerPixel, c.y + (position.y - pixelHeight * 0.5f) * unitsPerPixel, c.z + position.z);
        }

        internal Vector2 EngineWorldToScreenPoint(Vector3 position)
        {
            float pixelsPerUnit = pixelHeight / (2f * m_OrthographicSize);
            Vector3 c = transform.position;
            return new Vector2((position.x - c.x) * pixelsPerUnit + pixelWidth * 0.5f, (position.y - c.y) * pixelsPerUnit + pixelHeight * 0.5f);
        }
    }

    public sealed class Canvas : Behaviour
    {
        private int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public class Renderer : Component
    {
        private int m_SortingOrder;

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }
    }

    public sealed class SpriteRenderer : Renderer
    {
        private Sprite m_Sprite;
        private Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        // The sprite's world-space box (100 pixels to a unit), scaled by the transform.
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.EngineLossyScale();
                Rect r = m_Sprite != null ? m_Sprite.rect : new Rect(0f, 0f, 0f, 0f);
                return new Bounds(transform.position, new Vector3(r.width / 100f * scale.x, r.height / 100f * scale.y, 0f));
            }
        }
    }

    public struct Bounds
    {
        private Vector3 m_Center;
        private Vector3 m_Size;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Size = size;
        }

        public Vector3 size
        {
            get { return m_Size; }
        }
    }

    public class Animator : Behaviour
    {
        private Dictionary<string, int> m_Integers = new Dictionary<string, int>();

        // Stand-in only: the last trigger set.
        public string LastTrigger { get; private set; }

        public void SetTrigger(string name)
        {
            LastTrigger = name;
        }

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }

        public int GetInteger(string name)
        {
            int value;
            return m_Integers.TryGetValue(name, out value) ? value : 0;
        }
    }

    public sealed class AudioSource : Behaviour
    {
        private AudioClip m_Clip;
        private float m_Volume = 1f;
        private bool m_Mute;
        [System.NonSerialized]
        private bool m_IsPlaying;

        public AudioClip clip
        {
            get { return m_Clip; }
            set { m_Clip = value; }
        }

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value; }
        }

        public bool mute
        {
            get { return m_Mute; }
            set { m_Mute = value; }
        }

        public bool isPlaying
        {
            get { return m_IsPlaying; }
        }

        public void Play()
        {
            m_IsPlaying = true;
        }

        public void Stop()
        {
            m_IsPlaying = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        private static float s_Volume = 1f;

        public static float volume
        {
            get { return s_Volume; }
            set { s_Volume = value; }
        }
    }

    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public sealed class PolygonCollider2D : Collider2D
    {
    }
}
