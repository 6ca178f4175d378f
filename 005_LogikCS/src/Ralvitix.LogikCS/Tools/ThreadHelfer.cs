using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Ralvitix.LogikCS.Tools
{
    // Minimaler Dispatcher, der Aktionen in EINEM dedizierten STA-Thread abarbeitet.
    public static class ThreadHelfer
    {
        private sealed class WorkItem
        {
            public ThreadStart Action;
            public ManualResetEventSlim Done;
            public Exception Error;
        }

        private static readonly object _lock = new object();
        private static BlockingCollection<WorkItem> _queue;
        private static Thread _staThread;

        private static void EnsureStarted()
        {
            // Schnelltest ohne Lock
            if (_staThread != null && _staThread.IsAlive) return;

            lock (_lock)
            {
                if (_staThread != null && _staThread.IsAlive) return;

                _queue = new BlockingCollection<WorkItem>();

                _staThread = new Thread(Pump)
                {
                    IsBackground = true,                 // beendet sich beim Prozessende
                    Name = "Addison-STA-Dispatcher",
                    Priority = ThreadPriority.Normal
                };

                // WICHTIG: STA auf dem eigenen Thread setzen (nicht Main-Thread!)
                if (OperatingSystem.IsWindows()) _staThread.SetApartmentState(ApartmentState.STA);
                _staThread.Start();
                
            }
        }

        private static void Pump()
        {
            foreach (var w in _queue.GetConsumingEnumerable())
            {
                try
                {
                    w.Action();
                }
                catch (Exception ex)
                {
                    w.Error = ex; // an Aufrufer weitergeben
                }
                finally
                {
                    w.Done.Set();
                }
            }
        }

        // Führt 'action' im STA-Thread aus und blockiert, bis fertig (oder Fehler).
        public static void RunInSTAThread(ThreadStart action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));

            EnsureStarted();

            // Falls wir ZUFÄLLIG schon im STA-Thread sind, direkt ausführen (kein Deadlock)
            if (Thread.CurrentThread == _staThread)
            {
                action();
                return;
            }

            var wi = new WorkItem { Action = action, Done = new ManualResetEventSlim(false) };
            try
            {
                _queue.Add(wi);
                wi.Done.Wait(); // blockieren bis fertig

                if (wi.Error != null)
                    throw new Exception("Fehler im STA-Thread: " + wi.Error.Message, wi.Error);
            }
            finally
            {
                wi.Done.Dispose();
            }
        }

        // Optional: beim Prozessende aufrufen
        public static void Shutdown()
        {
            lock (_lock)
            {
                if (_queue == null) return;

                try
                {
                    _queue.CompleteAdding();
                    _staThread?.Join(TimeSpan.FromSeconds(5)); // max. 5s auf Ende warten
                }
                finally
                {
                    _queue.Dispose();
                    _queue = null;
                    _staThread = null;
                }
            }
        }
    }
}
