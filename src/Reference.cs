/*
 * Get turns a name into a number worked out from ProfileAssistant.main's current user, and any
 * unknown name gives 0.
 */
using System;

/// <summary>
/// Values derived from the profile, by name.
/// </summary>
public static class Reference
{
    public static int Get(string name)
    {
        CurrentUser u = ProfileAssistant.main.currentUser;
        switch (name)
        {
            case "UnlimitedLifesSpan":
                // Gives the whole seconds until unlimited_lifes ends, and 0 when it is unset or
                // already past.
                return u.unlimited_lifes.HasValue ? Math.Max(0, (int)(u.unlimited_lifes.Value - DateTime.UtcNow).TotalSeconds) : 0;
            case "ExtraLifes":
                return u[ItemID.life] - u[ItemID.lifeslot];
        }
        return 0;
    }
}
