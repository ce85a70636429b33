using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DigitalRubyShared
{
    /// <summary>
    /// Serial task queue
    /// </summary>
    public class SerialTaskQueue : IDisposable
    {
        /// <summary>
        /// The running action stays at the head of this list until it finishes. As a result, Count
        /// stays nonzero while work is in progress, not just while it is queued.
        /// </summary>
        private readonly LinkedList<Action> tasks = new LinkedList<Action>();

        private bool terminated;

        /// <summary>
        /// Destructor
        /// </summary>
        ~SerialTaskQueue()
        {
            Dispose();
        }

        /// <summary>
        /// Dispose. This clears all pending tasks and terminates the background thread. Block until done.
        /// </summary>
        public void Dispose()
        {
            // Set before waiting so the background loop stops. That loop then clears the list,
            // which is what lets this wait end.
            this.terminated = true;
            while (true)
            {
                lock (this.tasks)
                {
                    if (this.tasks.Count == 0)
                    {
                        break;
                    }
                }
                // Polls every 20 ms instead of using a signal.
                Task.Delay(20).Wait();
            }
        }

        /// <summary>
        /// Add an action to the queue
        /// </summary>
        /// <param name="action">Action to add - it will be invoked on a background thread</param>
        public void AddAction(Action action)
        {
            // Once disposed, the queue accepts no more work.
            if (this.terminated)
            {
                throw new InvalidOperationException("This queue has been terminated");
            }
            lock (this.tasks)
            {
                this.tasks.AddLast(action);
            }
        }

        /// <summary>
        /// Wait for the queue to be empty
        /// </summary>
        public void WaitForEmpty()
        {
            // Returns straight away if the queue is terminated, even with actions still listed.
            while (!this.terminated)
            {
                lock (this.tasks)
                {
                    if (this.tasks.Count == 0)
                    {
                        break;
                    }
                }
                Task.Delay(20).Wait();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SerialTaskQueue()
        {
            // One long-running loop per queue runs all actions strictly in insertion order.
            Task.Factory.StartNew(() => BackgroundTask());
        }

        private void BackgroundTask()
        {
            while (!terminated)
            {
                Action action = null;
                lock (this.tasks)
                {
                    if (this.tasks.Count != 0)
                    {
                        action = this.tasks.First.Value;
                    }
                }
                if (action == null)
                {
                    Task.Delay(20).Wait();
                    continue;
                }
                try
                {
                    // The action runs outside the lock, so AddAction is not blocked while it
                    // executes.
                    action();
                }
                catch (Exception ex)
                {
                    // A failing action is logged and still removed, so the queue keeps going.
                    Logger.WriteLine("Serial task queue action failed: {0}", ex);
                }
                lock (this.tasks)
                {
                    this.tasks.RemoveFirst();
                }
            }
            lock (this.tasks)
            {
                // Runs only after termination and drops anything still queued.
                this.tasks.Clear();
            }
        }
    }
}
