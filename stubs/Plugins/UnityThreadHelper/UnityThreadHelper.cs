// Stand-in for UnityThreadHelper (the UnityThreading package): a helper object whose Dispatcher
// runs actions queued from any thread on the main thread, in the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityThreading;

public class UnityThreadHelper : MonoBehaviour
{
    private static UnityThreadHelper instance;
    private static readonly object creationLock = new object();
    private static readonly Dispatcher dispatcher = new Dispatcher();

    /// <summary>Makes the helper object once; it runs the queued actions every frame.</summary>
    public static void EnsureHelper()
    {
        lock (creationLock)
        {
            if (instance == null)
            {
                GameObject owner = new GameObject("[UnityThreadHelper]");
                DontDestroyOnLoad(owner);
                instance = owner.AddComponent<UnityThreadHelper>();
            }
        }
    }

    public static Dispatcher Dispatcher
    {
        get { return dispatcher; }
    }

    void Update()
    {
        dispatcher.ProcessTasks();
    }
}

namespace UnityThreading
{
    public class Dispatcher
    {
        private readonly Queue<Action> tasks = new Queue<Action>();

        /// <summary>Queues the action for the main thread's next frame; safe from any thread.</summary>
        public void Dispatch(Action action)
        {
            lock (tasks)
            {
                tasks.Enqueue(action);
            }
        }

        /// <summary>Runs every action queued so far (on the main thread, from the helper's Update).</summary>
        public void ProcessTasks()
        {
            while (true)
            {
                Action action;
                lock (tasks)
                {
                    if (tasks.Count == 0)
                    {
                        return;
                    }
                    action = tasks.Dequeue();
                }
                action();
            }
        }
    }
}
