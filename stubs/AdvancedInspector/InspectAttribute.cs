// Stand-in for Advanced Inspector's InspectAttribute: marks a member for the inspector, optionally
// shown only when the named method/property answers true. Editor-only, so it keeps nothing.
using System;

namespace AdvancedInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectAttribute : Attribute
    {
        public InspectAttribute() { }
        public InspectAttribute(string memberName, bool inverted = false) { }
    }
}
