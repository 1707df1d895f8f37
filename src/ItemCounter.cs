using System;

/// <summary>
/// Tells every counter display that the profile's counts changed.
/// </summary>
public static class ItemCounter
{
    public static event Action refresh = delegate { };

    public static void RefreshAll()
    {
        refresh();
    }
}
