using UnityEngine;

namespace TorvaRa
{
    /// <summary>
    /// A Singleton whose object is kept across scene loads.
    /// </summary>
    public abstract class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
    {
        protected override void Initialize()
        {
            base.Initialize();
            DontDestroyOnLoad(gameObject);
        }
    }
}
