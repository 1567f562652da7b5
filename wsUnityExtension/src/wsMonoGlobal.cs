/*
 * Caches a scene object of MonoBehaviour type T behind a static Instance, found by a search on
 * first access and never created, so Instance stays null while none exists. OnDestroy clears the
 * cache so a later access searches again, and OnApplicationQuit destroys the cached object.
 */
using UnityEngine;

namespace wsUnityExtension
{
    public class wsMonoGlobal<T>: MonoBehaviour
        where T: MonoBehaviour
    {
        /// <summary>
        /// Static fields are separate for each closed generic type, so every T keeps its own cache
        /// and lock.
        /// </summary>
        static private T _instance;
        static private object _lock = new object();
        static public T Instance
        {
            get 
            {
                lock (_lock) 
                {
                    if (_instance == null) 
                    {
                        _instance = GameObject.FindObjectOfType(typeof(T)) as T;
                    }
                }
                return _instance; 
            }
        }

        
        public void OnDestroy () 
        {
            _instance = null;
        }
		
        // make sure to call this base version if ever overriden
        public virtual void OnApplicationQuit () 
        {
			if (_instance != null)
        		GameObject.Destroy (_instance.gameObject);
        }
    }
}
