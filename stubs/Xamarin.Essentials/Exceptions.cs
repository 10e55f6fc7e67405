// Stand-in for the Xamarin.Essentials exceptions (the served net10 build throws on Linux): called members only.
using System;

namespace Xamarin.Essentials
{
    /// <summary>
    /// The device lacks the feature.
    /// </summary>
    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    /// <summary>
    /// The feature is turned off on the device.
    /// </summary>
    public class FeatureNotEnabledException : InvalidOperationException
    {
    }

    /// <summary>
    /// The user has not granted the permission the feature needs.
    /// </summary>
    public class PermissionException : UnauthorizedAccessException
    {
    }
}
