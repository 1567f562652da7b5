/*
 * Resolves T like a lookup singleton, but when no scene object of type T is found, Instance builds
 * a new GameObject carrying T and runs OnCreateInstance on it. Once OnApplicationQuit sets the
 * quitting flag, Instance returns null instead of building anything during shutdown.
 */
using UnityEngine;

namespace wsUnityExtension
{
    public class wsMonoSingleton<T>: MonoBehaviour
        where T: MonoBehaviour
    {
        static private T _instance;
        static private object _lock = new object();
        static private bool applicationIsQuitting = false;
        static public T Instance
        {
            get 
            {
                lock (_lock) 
                {
                    // Checked first so that scripts touching Instance during shutdown get null
                    // rather than spawning a new object after the old one was destroyed.
                    if (applicationIsQuitting) {
                        return null;
                    }
                    if (_instance == null) 
                    {
                        _instance = GameObject.FindObjectOfType(typeof(T)) as T;
                    }
    				if (_instance == null)
                    {
                        GameObject instanceObject = new GameObject();
                        _instance = instanceObject.AddComponent<T>();
                        instanceObject.name = typeof(T).ToString();

                        // Keeps the created object alive across scene loads.
                        DontDestroyOnLoad(instanceObject);

                        (_instance as wsMonoSingleton<T>).OnCreateInstance();
                    }
                }
                return _instance; 
            }
        }

		protected virtual void OnCreateInstance()
		{
			
		}
        
        public void OnDestroy () 
        {
            _instance = null;
        }
		
        // make sure to call this base version if ever overriden
        public virtual void OnApplicationQuit () 
        {
            // Set before the destroy so that any later Instance call returns null.
            applicationIsQuitting = true;
			if (_instance != null)
        		GameObject.Destroy (_instance.gameObject);
        }
    }
}
