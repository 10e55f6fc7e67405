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
