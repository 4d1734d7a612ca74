// Stand-in for the engine's built-in components and assets: renderers, colliders, cameras, lights, audio, materials, shaders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] sharedMaterials = new Material[0];
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class Camera : Behaviour
    {
        public float fov = 60.0f;
        public Rect rect = new Rect(0, 0, 1, 1);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;

        public float aspect
        {
            get { return (Screen.width * rect.width) / (Screen.height * rect.height); }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1.0f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying;

        public void Play()
        {
            // Here isPlaying stays true until Stop, while Unity clears it once a clip that does
            // not loop has finished playing.
            isPlaying = clip != null;
            Engine.Print("[audio] " + name + " plays " + (clip != null ? clip.name : "nothing") + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            isPlaying = false;
            Engine.Print("[audio] " + name + " stops");
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Engine.Print("[audio] " + name + " plays once " + (oneShot != null ? oneShot.name : "nothing"));
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;

        public Material(Shader source)
        {
            shader = source;
            name = source != null ? source.name : "";
        }

        public Material(Material source)
        {
            shader = source.shader;
            color = source.color;
            name = source.name;
        }
    }

    public class Shader : Object
    {
        static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>
        /// Any name yields a shader, made on first request and reused after that; Unity's
        /// Shader.Find returns null for a name it does not know.
        /// </summary>
        public static Shader Find(string sName)
        {
            Shader shader;
            if (!s_shaders.TryGetValue(sName, out shader))
            {
                shader = new Shader();
                shader.name = sName;
                s_shaders[sName] = shader;
            }
            return shader;
        }
    }

    public class AudioClip : Object
    {
    }

    public class PhysicMaterial : Object
    {
    }

    public class TextAsset : Object
    {
        public string text = "";
    }

    public class ScriptableObject : Object
    {
    }
}
