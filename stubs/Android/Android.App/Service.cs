// Stand-in for Android.App.Service (Mono.Android): the base of the head's services.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }
    }
}
