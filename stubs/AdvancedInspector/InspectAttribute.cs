// Stand-in for Advanced Inspector's InspectAttribute: marks a member for the inspector, optionally
// shown only when the named method/property answers true. Editor-only, so it only keeps its values.
using System;

namespace AdvancedInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InspectAttribute : Attribute
    {
        public string MemberName { get; private set; }
        public bool Inverted { get; private set; }

        public InspectAttribute() { }
        public InspectAttribute(string memberName, bool inverted = false)
        {
            MemberName = memberName;
            Inverted = inverted;
        }
    }
}
