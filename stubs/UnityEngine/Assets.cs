// Stand-in for the Unity engine: components that hold state, assets, events and JSON.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float speed { get; set; } = 1f;

        /// <summary>
        /// Any name is stored and read back, and an unknown name gives false silently; there is no
        /// controller or state, while Unity warns when the controller lacks the parameter.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool v) && v;
        }
    }

    public class Material : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material material { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>
    /// Plays nothing aloud; it is playing while its clip, or a one-shot clip, lasts.
    /// </summary>
    public class AudioSource : Behaviour
    {
        private double playingUntil = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool isPlaying => Time.time < playingUntil;

        public void Play()
        {
            if (clip != null)
            {
                playingUntil = loop ? double.PositiveInfinity : Time.time + clip.length;
            }
        }

        public void Stop()
        {
            playingUntil = -1;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            if (oneShot == null)
            {
                Debug.LogError("PlayOneShot was called with a null AudioClip.");
                return;
            }
            playingUntil = Math.Max(playingUntil, Time.time + oneShot.length);
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            var go = new GameObject("One shot audio");
            go.transform.position = position;
            var source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Destroy(go, clip.length);
        }
    }

    /// <summary>
    /// JSON by Unity's rules: public and [SerializeField] fields only, never properties, with the
    /// serialization callbacks.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        private sealed class FieldsResolver : DefaultContractResolver
        {
            protected override JsonContract CreateContract(Type type)
            {
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsArray
                    || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    return base.CreateContract(type);
                }
                JsonObjectContract contract = CreateObjectContract(type);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(type))
                {
                    contract.OnSerializingCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, _) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                return contract;
            }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return EngineHost.SerializedFields(objectType, typeof(object)).ToList<MemberInfo>();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
            {
                call();
            }
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

        /// <summary>
        /// Every name is accepted and SetFloat always returns true, and GetFloat stays false until
        /// that name was set; Unity returns false for parameters the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value)
        {
            return parameters.TryGetValue(name, out value);
        }
    }
}

namespace UnityEngine.Rendering
{
    public class VolumeComponent
    {
        public bool active { get; set; } = true;
    }

    public class ClampedFloatParameter
    {
        public float value { get; set; }

        /// <summary>
        /// min and max are ignored, so value is never clamped; Unity's parameter keeps its value
        /// within them.
        /// </summary>
        public ClampedFloatParameter(float value, float min, float max)
        {
            this.value = value;
        }
    }

    public class VolumeProfile : Object
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        /// <summary>
        /// overrides is ignored and a second component of one type is simply added; Unity throws
        /// when the profile already holds that type, and with overrides it marks every parameter
        /// overridden.
        /// </summary>
        public T Add<T>(bool overrides = false) where T : VolumeComponent, new()
        {
            var component = new T();
            components.Add(component);
            return component;
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            component = components.OfType<T>().FirstOrDefault();
            return component != null;
        }
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed class ChromaticAberration : VolumeComponent
    {
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }
}
