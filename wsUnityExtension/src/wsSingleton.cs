/*
 * Lazily creates a single plain object of type T with Activator.CreateInstance, so T needs a
 * parameterless constructor, then calls OnCreateInstance on it.
 */
using System;


namespace wsUnityExtension
{
    public abstract class wsSingleton<T>
    {
        static private T _instance;
        static private object _lock = new object();
        static public T Instance
        {
            get 
            {
                // The unlocked check skips the lock once an instance exists. The check inside the
                // lock stops two threads that both saw null from each creating an instance.
                if (_instance == null) {
                    lock (_lock) {
                        if (_instance == null) {
                            _instance = Activator.CreateInstance<T>();
                            (_instance as wsSingleton<T>).OnCreateInstance();
                        }
                    }
                }
                return _instance;
            }
        }

		protected virtual void OnCreateInstance()
		{
			
		}
    }
}
