// Stand-in for Advanced Inspector's UDictionary: a dictionary Unity can serialize (a field of a
// concrete [Serializable] subclass is scene data and is copied by Instantiate like any dictionary).
using System;
using System.Collections.Generic;

namespace AdvancedInspector
{
    [Serializable]
    public class UDictionary<TKey, TValue> : Dictionary<TKey, TValue> { }
}
