// Stand-in for Android Native's SA.Common.Pattern.Singleton<T>: a MonoBehaviour singleton whose
// Instance makes a DontDestroyOnLoad GameObject with the component when there is none.
using System;
using System.Collections;
using UnityEngine;

namespace SA.Common.Pattern
{
    public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<T>();
                }
                return instance;
            }
        }

        public static bool HasInstance { get { return instance != null; } }

        // The service answers on the next frame, as the native plugin answers asynchronously.
        protected void Later(Action answer)
        {
            StartCoroutine(ILater(answer));
        }

        IEnumerator ILater(Action answer)
        {
            yield return null;
            answer();
        }
    }
}
