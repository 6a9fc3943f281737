// Plain stand-in for Unity's assets and attributes: ScriptableObject, CreateAssetMenu, SerializeField,
// and blank Sprite and AudioClip placeholders with a name. AudioSource stands in for the sound device:
// it logs what it plays and at what volume.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;

        public void Play() => PlayOneShot(clip);

        public void PlayOneShot(AudioClip sound) => Debug.Log($"{gameObject.name} plays {sound.name} at volume {volume}");
    }
}
