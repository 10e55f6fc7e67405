// Stand-in for the phone's network indicator: counts the HTTP requests in flight (from HttpClient's
// diagnostic events), so the launcher waits for answers before it calls the app settled.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace Lordanex.Host
{
    internal sealed class NetworkActivity : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static int inFlight;
        private static IDisposable subscription;

        internal static int InFlight
        {
            get { return Volatile.Read(ref inFlight); }
        }

        /// <summary>
        /// Milliseconds since the last answer arrived (long when none has).
        /// </summary>
        internal static long SinceLastAnswer
        {
            get { return Environment.TickCount64 - Volatile.Read(ref lastAnswer); }
        }

        private static long lastAnswer = long.MinValue / 2;

        internal static void Start()
        {
            if (subscription == null)
            {
                subscription = DiagnosticListener.AllListeners.Subscribe(new NetworkActivity());
            }
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        public void OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref inFlight);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Volatile.Write(ref lastAnswer, Environment.TickCount64);
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
