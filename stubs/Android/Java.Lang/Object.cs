// Stand-in for Java.Lang.Object (Mono.Android): the managed peer of a Java object. There is no Java
// side here, so the handle only tells whether the peer is still alive.
using System;
using System.Threading;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        private static long lastHandle;

        private IntPtr handle;

        public Object()
        {
            handle = new IntPtr(Interlocked.Increment(ref lastHandle));
        }

        /// <summary>
        /// Non-zero while the peer is alive; IntPtr.Zero once it has been disposed.
        /// </summary>
        public IntPtr Handle
        {
            get { return handle; }
        }

        public void Dispose()
        {
            Dispose(true);
            handle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
