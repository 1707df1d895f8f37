// Stand-in for UnityEngine's Shader: a named shader; Find gives one shader object per name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();

        public static Shader Find(string name)
        {
            Shader s;
            if (!found.TryGetValue(name, out s))
                found[name] = s = new Shader { name = name };
            return s;
        }
    }
}
