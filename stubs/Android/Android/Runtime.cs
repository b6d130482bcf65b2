// Stands in for Mono.Android's Android.Runtime: GeneratedEnumAttribute (marks bound enum
// parameters) and ResourceIdManager (generated Resource classes call UpdateIdValues; here the
// ids are the constants in the head's Resource class, so there is nothing to update).
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
