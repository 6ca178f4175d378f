using System.Linq;
using System.Threading;

namespace Ralvitix.AddisonToKK.Logik
{
    public static class ThreadHelper
    {
        /// <summary>
        /// Führt den übergebenen Delegat im STA -Thread aus. COM-Objekte brauchen meistens einen STA-Thread.
        /// </summary>
        /// <param name="action">Delegat, welcher ausgeführt werden soll.</param>
        public static void RunInSTAThread(ThreadStart action)
        {
            var thread = Thread.CurrentThread;
            var state = thread.GetApartmentState();

            if (state == ApartmentState.STA)
            {
                // bereits im STA-Thread: direkt ausführen
                action.Invoke();
            }
            else
            {
                // neuen STA-Thread starten und auf sein Ende warten
                System.Exception fehler = null;
                Thread t = new Thread(() => { try { action(); } catch (System.Exception ex) { fehler = ex; } });
                t.IsBackground = false;
                t.Priority = ThreadPriority.Normal;
                if (System.OperatingSystem.IsWindows()) t.SetApartmentState(ApartmentState.STA);
                t.Start();
                t.Join();
                if (fehler != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(fehler).Throw();
            }
        }
    }
}
