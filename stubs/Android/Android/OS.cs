// Stand-in for Android.OS: Bundle, Build.VERSION, Environment, and the main-thread Looper. The Looper is
// the single host UI thread: RunOnUiThread, the MvvmCross main-thread dispatcher and awaits started on the
// main thread all come back through its queue, and the host pumps it with RunUntilIdle after each command.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => values.TryGetValue(key, out var value) ? value : null;

        public bool ContainsKey(string key) => values.ContainsKey(key);
    }

    public enum BuildVersionCodes
    {
        P = 28,
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
    }

    /// <summary>
    /// The main (UI) thread and its message queue. The thread that calls <see cref="PrepareMainLooper"/>
    /// (or first starts an activity, or first pumps) becomes the main thread and gets a
    /// SynchronizationContext that posts here, so awaits on it resume through the queue.
    /// </summary>
    public static class Looper
    {
        static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        static readonly SemaphoreSlim signal = new SemaphoreSlim(0);
        static Thread mainThread;
        static int baselineBusy;
        static int httpInFlight;

        public static Thread MainThread => mainThread;

        public static bool IsMainThread => mainThread != null && Thread.CurrentThread == mainThread;

        /// <summary>Makes the calling thread the main thread (idempotent for that thread).</summary>
        public static void PrepareMainLooper()
        {
            baselineBusy = 0;
            baselineBusy = BusyThreads;
            if (mainThread == Thread.CurrentThread)
                return;
            mainThread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext());
            HttpTracker.Start();
        }

        internal static void EnsurePrepared()
        {
            if (mainThread == null)
                PrepareMainLooper();
        }

        /// <summary>Queues an action for the main thread (from any thread).</summary>
        public static void Post(Action action)
        {
            queue.Enqueue(action);
            signal.Release();
        }

        /// <summary>Runs the action now when on the main thread, else queues it.</summary>
        public static void RunOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Post(action);
        }

        /// <summary>
        /// Pumps the queue on the main thread until the app is idle: nothing queued, no thread-pool work
        /// queued or running and no HTTP request in flight, for <paramref name="quietMilliseconds"/> in a
        /// row. Returns false when <paramref name="timeoutMilliseconds"/> passes first. An exception thrown
        /// by a queued action propagates (like a crash); the rest of the queue stays for the next call.
        /// </summary>
        public static bool RunUntilIdle(int quietMilliseconds = 200, int timeoutMilliseconds = 30000)
        {
            EnsurePrepared();
            if (!IsMainThread)
                throw new InvalidOperationException("RunUntilIdle must be called on the main thread.");
            var total = Stopwatch.StartNew();
            var quiet = Stopwatch.StartNew();
            while (true)
            {
                if (queue.TryDequeue(out var action))
                {
                    Run(action);
                    quiet.Restart();
                    continue;
                }
                if (BackgroundBusy)
                    quiet.Restart();
                else if (quiet.ElapsedMilliseconds >= quietMilliseconds)
                    return true;
                if (total.ElapsedMilliseconds >= timeoutMilliseconds)
                    return false;
                signal.Wait(10);
            }
        }

        /// <summary>True while thread-pool work is queued or running, or an HTTP request is in flight.</summary>
        public static bool BackgroundBusy
        {
            get
            {
                if (Volatile.Read(ref httpInFlight) > 0 || ThreadPool.PendingWorkItemCount > 0)
                    return true;
                return BusyThreads > 0;
            }
        }

        /// <summary>Busy thread-pool threads besides the caller, less those the host itself held when the looper was prepared.</summary>
        static int BusyThreads
        {
            get
            {
                ThreadPool.GetMaxThreads(out var max, out _);
                ThreadPool.GetAvailableThreads(out var available, out _);
                return max - available - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0) - baselineBusy;
            }
        }

        static void Run(Action action) => action();

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => Looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsMainThread)
                {
                    d(state);
                    return;
                }
                Exception error = null;
                using (var done = new ManualResetEventSlim())
                {
                    Looper.Post(() =>
                    {
                        try { d(state); }
                        catch (Exception e) { error = e; }
                        finally { done.Set(); }
                    });
                    done.Wait();
                }
                if (error != null)
                    ExceptionDispatchInfo.Capture(error).Throw();
            }

            public override SynchronizationContext CreateCopy() => this;
        }

        /// <summary>Counts HttpClient requests in flight through the framework's diagnostic events.</summary>
        sealed class HttpTracker : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
        {
            static int started;

            public static void Start()
            {
                if (Interlocked.Exchange(ref started, 1) == 0)
                    DiagnosticListener.AllListeners.Subscribe(new HttpTracker());
            }

            public void OnNext(DiagnosticListener listener)
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                    listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
            }

            public void OnNext(KeyValuePair<string, object> e)
            {
                if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                    Interlocked.Increment(ref httpInFlight);
                else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                    Interlocked.Decrement(ref httpInFlight);
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }
        }
    }
}
