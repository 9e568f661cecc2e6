// Stand-in for the BestHTTP plug-in: the hidden object that hands finished requests to the main thread.
using System;
using System.Collections.Concurrent;
using System.Threading;
using UnityEngine;

namespace BestHTTP
{
    internal sealed class HTTPUpdateDelegator : MonoBehaviour
    {
        private static HTTPUpdateDelegator instance;
        private static readonly ConcurrentQueue<Action> finished = new ConcurrentQueue<Action>();
        private static int pending;

        // A request is out: the delegator waits for its answer.
        internal static void Ensure()
        {
            Interlocked.Increment(ref pending);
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
            // While a request is out a frame lasts as long as a real one, so that its answer comes in
            // the frames it would in Unity, however fast the player runs them.
            if (pending > 0)
            {
                SpinWait.SpinUntil(() => !finished.IsEmpty, TimeSpan.FromSeconds(Time.deltaTime));
            }
            Action callback;
            while (finished.TryDequeue(out callback))
            {
                Interlocked.Decrement(ref pending);
                callback();
            }
        }
    }
}
