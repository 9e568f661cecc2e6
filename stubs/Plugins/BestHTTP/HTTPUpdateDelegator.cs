// Stand-in for the BestHTTP plug-in: the hidden object that hands finished requests to the main thread.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    internal sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator instance;
        private static readonly ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();

        internal static void Ensure()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("HTTP Update Delegator");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<HTTPUpdateDelegator>();
            }
        }

        internal static void Finished(Action callback)
        {
            finished.Enqueue(callback);
        }

        private void Update()
        {
            Action callback;
            while (finished.TryDequeue(out callback))
            {
                callback();
            }
        }
    }
}
