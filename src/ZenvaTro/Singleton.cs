/*
 * Base for components that register in a static slot for their type T. The first instance to run
 * Awake is stored; later ones only log themselves and the stored instance, and stay unregistered.
 * OnDestroy clears the slot only for the stored instance, so Instance is null before that Awake
 * and after its destruction. Overrides of Awake or OnDestroy must call the base method.
 */
using UnityEngine;

namespace ZenvaTro
{
    public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        /// <summary>
        /// Static fields exist once per closed generic type, so each T has its own slot.
        /// </summary>
        protected static Singleton<T> _instance;

        protected Singleton()
        {

        }

        protected virtual void Awake()
        {
            if (_instance != null)
            {
                Debug.Log(string.Format("Multiple instances of script {0}!", GetType()), gameObject);
                Debug.Log("Other instance: " + _instance, _instance);
            }
            else
            {
                _instance = this;
            }
        }

        protected virtual void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        // Function Name: Instance
        ///<summary>
        /// Retrieves the singleton instance of type T.
        ///</summary>
        ///<returns>The singleton instance of type T.</returns>
        public static T Instance
        {
            get
            {
                return _instance as T;
            }
        }
    }
}
