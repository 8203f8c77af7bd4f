// Stand-in for the game's Zorro.Core library (Singleton, SingletonAsset, Optionable). Not the library: only
// the members the plug-in and the other stand-ins call.
using System.Linq;
using UnityEngine;

namespace Zorro.Core
{
    /// <summary>A scene singleton: Instance is the live T component (active or not), found when first asked for.</summary>
    public partial class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        public static T Instance => _instance ? _instance : (_instance = Object.FindObjectsByType<T>(FindObjectsInactive.Include, FindObjectsSortMode.None).FirstOrDefault());
    }

    /// <summary>A data asset singleton: Instance is the live T asset (an object created with new), found when first asked for.</summary>
    public partial class SingletonAsset<T> : UnityEngine.Object where T : UnityEngine.Object
    {
        private static T _instance;
        public static T Instance => _instance ? _instance : (_instance = Resources.FindObjectsOfTypeAll<T>().FirstOrDefault());
    }

    public readonly partial struct Optionable<T>
    {
        private Optionable(T value) { Value = value; IsSome = true; }
        public static Optionable<T> Some(T value) => new Optionable<T>(value);
        public static Optionable<T> None => default;
        public bool IsSome { get; }
        public T Value { get; }
    }
}
