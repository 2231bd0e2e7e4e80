// Stand-in for Unity's Camera, colliders and the other scene components the game touches. Camera.main
// is the scene's camera object, made on first use; nothing is rendered.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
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
    }

    public class Collider : Component { public bool enabled = true; }
    public class BoxCollider : Collider { }

    public class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        /// <summary>A new clip starts at its beginning, as in Unity: setting it puts time back to 0.</summary>
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; time = 0f; } }
        public bool loop;
        public float volume = 1f, pitch = 1f, time;
        public void Play() { }
        public void Stop() { }
        public void PlayOneShot(AudioClip c, float volumeScale) { }
    }
}
