/*
 * Base for player records holding per-key scores.
 */
using System.Collections.Generic;

public abstract class User
{
    public Dictionary<int, int> score = new Dictionary<int, int>();
    internal abstract int level { get; }

    public override string ToString()
    {
        // Reports only how many scores exist, not their values.
        return "Score count: " + score.Count + ", ";
    }
}
