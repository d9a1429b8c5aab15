/*
 * Runs queued callbacks on a pool of background threads that grows and shrinks with the backlog,
 * within MinThreadCount and MaxThreadCount. Add puts a TaskItem on the queue under r_lock, may
 * start a worker, and signals _manager_event. Each worker in TaskQueueLoop takes tasks until the
 * queue is empty, then waits on that event. All thread and queue bookkeeping is guarded by r_lock,
 * while the two counters use Interlocked. Monitor is raised after most changes to threads, queue
 * or task state, and Stop or Dispose ends the workers.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace WMMediaPlayer.Util
{
    public class TaskQueue : IDisposable
    {
        private readonly object r_lock = new object();
        private readonly object r_taskContext;
        /// <summary>
        /// Worker threads are keyed by ManagedThreadId, so a worker can drop its own entry when it
        /// retires.
        /// </summary>
        private readonly Dictionary<int, Thread> r_threads = new Dictionary<int, Thread>();
        private readonly Queue<TaskItem> r_tasks = new Queue<TaskItem>();
        /// <summary>
        /// This is an auto-reset event, so each Set releases at most one waiting worker.
        /// </summary>
        private AutoResetEvent _manager_event;
        private int _minThreadCount = 1;
        private int _maxThreadCount = 4;
        private long _completedTaskCount;
        private long _errorTaskCount;

        public TaskQueue()
        {
            _manager_event = new AutoResetEvent(false);
        }

        public TaskQueue(object taskContext) : this()
        {
            r_taskContext = taskContext;
        }

        public int MinThreadCount
        {
            get => _minThreadCount;
            set
            {
                lock (r_lock)
                {
                    if (value < 0 || value > MaxThreadCount)
                        throw new ArgumentOutOfRangeException($"{nameof(MinThreadCount)} >= 0 && {nameof(MinThreadCount)} <= {nameof(MaxThreadCount)}");

                    _minThreadCount = value;
                    // Wakes one idle worker so it re-checks whether it should retire under the new
                    // minimum.
                    _manager_event.Set();
                }
            }
        }

        public int MaxThreadCount
        {
            get => _maxThreadCount;
            set
            {
                lock (r_lock)
                {
                    if (value < MinThreadCount)
                        throw new ArgumentOutOfRangeException($"{nameof(MaxThreadCount)} >= {nameof(MinThreadCount)}");

                    _maxThreadCount = value;
                    while (TryStartNewThread_Unlock()) ;
                }
            }
        }

        public int CurrentThreadCount { get { lock (r_lock) { return r_threads.Count; } } }
        public int CurrentTaskCount { get { lock (r_lock) { return r_tasks.Count; } } }
        public long CompletedTaskCount { get { return _completedTaskCount; } }
        public long ErrorTaskCount { get { return _errorTaskCount; } }

        private bool TryStartNewThread_Unlock()
        {
            // The caller must hold r_lock. The task count also caps the pool, so a single queued
            // task never gets a second new worker.
            if (r_threads.Count >= MaxThreadCount || r_threads.Count >= r_tasks.Count)
                return false;

            Thread newThread = new Thread(TaskQueueLoop);
            newThread.IsBackground = true;
            newThread.Start();
            // The thread is registered after Start, but it blocks on r_lock, which the caller
            // holds, until this entry exists.
            r_threads[newThread.ManagedThreadId] = newThread;
            OnMonitor();
            return true;
        }

        private bool TryRemoveCurrentThread_Unlock()
        {
            // A worker retires only while the pool exceeds both the minimum and the backlog. For
            // example, with 3 threads, a minimum of 1 and 1 queued task, this worker leaves and 2
            // threads remain.
            if (r_threads.Count <= MinThreadCount || r_threads.Count <= r_tasks.Count)
                return false;

            r_threads.Remove(Thread.CurrentThread.ManagedThreadId);
            OnMonitor();
            return true;
        }

        private void TaskQueueLoop()
        {
            while (true)
            {
                TaskItem task = null;

                try
                {
                    lock (r_lock)
                    {
                        if (TryRemoveCurrentThread_Unlock())
                            break;

                        // Dequeue throws on an empty queue; the catch below leaves task null, so
                        // the worker goes to wait.
                        task = r_tasks.Dequeue();
                    }
                }
                catch
                {
                    //ignore
                }

                if (task == null)
                {
                    // The worker is woken by Add or by the MinThreadCount setter, then loops back
                    // to retire or dequeue.
                    _manager_event.WaitOne();
                    continue;
                }

                OnMonitor();

                while (true)
                {
                    try
                    {
                        // Cleared on each attempt so a retry that succeeds leaves no stale
                        // exception.
                        task.Exception = null;
                        task.State = TaskState.Runing;
                        task.Action(r_taskContext);
                        task.State = TaskState.Completed;
                        Interlocked.Increment(ref _completedTaskCount);
                    }
                    catch (Exception ex)
                    {
                        // Counts every failed attempt rather than every failed task, so one task
                        // with retries can add several.
                        Interlocked.Increment(ref _errorTaskCount);
                        task.Exception = ex;
                        task.State = TaskState.Error;
                        if (task.MaxErrorCount <= 0)
                            break;

                        // With MaxErrorCount 2 and CurrentErrorCount starting at 0, the action
                        // runs at most three times: the first two failures raise the count to 1
                        // and 2, and the third failure breaks out.
                        if (task.CurrentErrorCount >= task.MaxErrorCount)
                            break;

                        task.CurrentErrorCount++;
                        continue;
                    }

                    break;
                }

                OnMonitor();
            }
        }

        public TaskItem Add(TaskAction action, int maxErrorCount = 0)
        {
            if (disposedValue)
                throw new ObjectDisposedException(GetType().Name);
            if (action == null)
                throw new ArgumentNullException(nameof(action));
            TaskItem task = new TaskItem()
            {
                Action = action,
                State = TaskState.Waiting,
                MaxErrorCount = maxErrorCount,
            };
            lock (r_lock)
            {
                r_tasks.Enqueue(task);
                // Grows the pool if the limits allow; the Set then wakes an idle worker, if any,
                // to pick up the task.
                TryStartNewThread_Unlock();
                _manager_event.Set();
            }
            OnMonitor();
            return task;
        }

        public void Clear()
        {
            lock (r_lock)
            {
                // Only pending tasks are dropped; actions already running carry on.
                r_tasks.Clear();
            }
            OnMonitor();
        }

        public void Stop()
        {
            lock (r_lock)
            {
                r_tasks.Clear();
                // The threads are copied so r_threads can be cleared before they are aborted;
                // exceptions from Abort are swallowed.
                var threads = new List<Thread>(r_threads.Values);
                r_threads.Clear();
                foreach (var t in threads)
                    try { t.Abort(); } catch { }
            }
            OnMonitor();
        }
        public event EventHandler Monitor;

        /// <summary>
        /// Handler exceptions are swallowed so they cannot end a worker. The handler runs on
        /// whichever thread made the change, sometimes while r_lock is held.
        /// </summary>
        private void OnMonitor()
        {
            try
            {
                Monitor?.Invoke(this, EventArgs.Empty);
            }
            catch
            {
                //ignore
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;
        
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Workers are stopped before the event they wait on goes away.
                    Stop();
                    _manager_event?.Dispose();
                    _manager_event = null;
                }

                disposedValue = true;
            }
        }
        
        public void Dispose()
        {
            // Because disposedValue is set on the first call, repeat calls do nothing.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
