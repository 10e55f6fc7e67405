namespace lordanex.RefitInternalGenerated
{
    using System;

    /// <summary>
    /// The Xamarin linker honours attributes named PreserveAttribute, keeping the marked members.
    /// It reads the AllMembers and Conditional fields by name.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Interface | AttributeTargets.Delegate)]
    sealed class PreserveAttribute : System.Attribute
    {
        // Fields
        public bool AllMembers;

        public bool Conditional;
    }
}
