// Stand-in for the Unity engine, not the engine: materials, renderers, the animator and audio.
// Nothing is drawn or heard; each keeps the values that the scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            properties = new Dictionary<string, object>(source.properties);
        }

        public void SetFloat(string name, float value) => properties[name] = value;
        public float GetFloat(string name) => properties.TryGetValue(name, out object value) ? (float)value : 0f;
        public void SetTextureOffset(string name, Vector2 value) => properties[name] = value;
        public Vector2 GetTextureOffset(string name) => properties.TryGetValue(name, out object value) ? (Vector2)value : default;
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        private bool ownsMaterial;

        // The first read copies the shared material, so that changes reach this renderer alone
        public Material material
        {
            get
            {
                if (!ownsMaterial) sharedMaterial = new Material(sharedMaterial);
                ownsMaterial = true;
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class AnimationClip : Object { }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public void SetTrigger(string name) => parameters[name] = true;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object value) ? (float)value : 0f;

        // No animation is played here
        public void Play(string stateName) { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void PlayDelayed(float delay) => isPlaying = true;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> exposedParameters = new Dictionary<string, float>();

        // Not Unity API: the host makes the mixer with its exposed parameters
        public AudioMixer(params string[] exposedNames)
        {
            foreach (string exposedName in exposedNames) exposedParameters[exposedName] = 0f;
        }

        // Only exposed parameters can be set or read
        public bool SetFloat(string name, float value)
        {
            if (!exposedParameters.ContainsKey(name)) return false;
            exposedParameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => exposedParameters.TryGetValue(name, out value);
    }
}
