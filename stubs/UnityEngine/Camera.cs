// Stand-in for Unity's Camera, colliders and the other scene components the game touches. Camera.main
// is the scene's camera object, made on first use; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 1f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor = Color.black;
        public Rect rect = new Rect(0, 0, 1, 1);

        /// <summary>The scene's camera (tagged MainCamera, else the first), made on first use.</summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (GameObject root in EngineLoop.Roots())
                    foreach (GameObject g in root.Tree(false))
                    {
                        Camera c = (Camera)g.Find(typeof(Camera));
                        if (c != null && g.tag == "MainCamera") return c;
                        if (first == null) first = c;
                    }
                if (first != null) return first;
                GameObject cam = new GameObject("Main Camera");
                cam.tag = "MainCamera";
                return cam.AddComponent<Camera>();
            }
        }
        public Vector3 WorldToScreenPoint(Vector3 p) { return p; }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return p; }
        public Vector3 WorldToViewportPoint(Vector3 p) { return p; }
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
    public class Renderer : Component { public bool enabled = true; public Material material = new Material(); public Material sharedMaterial; }
    public class MeshRenderer : Renderer { }
    public class AudioListener : Behaviour { public static float volume = 1f; }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute, playOnAwake = true;
        public float volume = 1f, pitch = 1f, time;
        bool playing;
        public bool isPlaying { get { return playing; } }
        public void Play() { playing = clip != null; }
        public void Stop() { playing = false; }
        public void Pause() { playing = false; }
        public void PlayOneShot(AudioClip c) { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }
}
