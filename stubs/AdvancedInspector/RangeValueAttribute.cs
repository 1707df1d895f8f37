// Stand-in for Advanced Inspector's RangeValueAttribute: the inspector's slider range for a number.
// Editor-only, so it only keeps its bounds.
using System;

namespace AdvancedInspector
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class RangeValueAttribute : Attribute
    {
        public float Min { get; private set; }
        public float Max { get; private set; }

        public RangeValueAttribute(float min, float max)
        {
            Min = min;
            Max = max;
        }
    }
}
