// Stand-in for Android.Runtime (Mono.Android): the binding attribute and the resource id fix-up
// the head's generated code names.
using System;

namespace Android.Runtime
{
    /// <summary>
    /// Marks a parameter whose Java int was bound as an enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        /// <summary>
        /// On a phone this copies the app's resource ids into the libraries' Resource classes. The
        /// head's ids are constants already and no library here has a Resource class, so there is
        /// nothing to copy.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
