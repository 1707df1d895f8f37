/*
 * Saves and loads a CurrentUser to a file through Easy Save under one tag. Nullable times are
 * flattened to tick strings before saving and rebuilt after loading, with "0" marking no value.
 * Reading creates and saves a new profile when none exists, then clears an expired unlimited-lives
 * time.
 */
using System;
using UnityEngine;

public class UserProfileUtils
{
    const string EsSaveTag = "STagUserProfile";
    static ES2Settings esSP = null; // Save point

    public static void WriteProfileOnDevice(CurrentUser cUser)
    {
        // Adds the ticks elapsed since ProfileAssistant.main.gameTime, so ProfileAssistant.main
        // must exist before saving.
        cUser.playTime += DateTime.Now.Subtract(ProfileAssistant.main.gameTime).Ticks;
        cUser._next_life_time = cUser.next_life_time.HasValue ? cUser.next_life_time.Value.Ticks.ToString() : "0";
        cUser._unlimited_lifes = cUser.unlimited_lifes.HasValue ? cUser.unlimited_lifes.Value.Ticks.ToString() : "0";
        if (esSP == null)
        {
            // Settings are built once and reused by both methods.
            esSP = new ES2Settings(ES2Settings.SaveLocation.File);
        }
        ES2.Save(cUser, EsSaveTag, esSP);
    }

    public static CurrentUser ReadProfileFromDevice()
    {
        CurrentUser cUser = null;
        if (esSP == null)
        {
            esSP = new ES2Settings(ES2Settings.SaveLocation.File);
        }
        if (ES2.Exists(EsSaveTag, esSP))
        {
            cUser = ES2.Load<CurrentUser>(EsSaveTag, esSP);
            ItemCounter.RefreshAll();
        }
        else
        {
            cUser = new CurrentUser();
            // A missing save creates a default profile and writes it straight away.
            WriteProfileOnDevice(cUser);
        }

        string tempNLT = cUser._next_life_time;
        if (tempNLT == "0")
        {
            cUser.next_life_time = null;
        }
        else
        {
            // The string holds DateTime ticks, for example "5" becomes new DateTime(5).
            cUser.next_life_time = new DateTime(long.Parse(tempNLT));
        }

        string tempUL = cUser._unlimited_lifes;
        if (tempUL == "0")
        {
            cUser.unlimited_lifes = null;
        }
        else
        {
            cUser.unlimited_lifes = new DateTime(long.Parse(tempUL));
        }
        // An unlimited-lives end time already in the past is cleared.
        if (cUser.unlimited_lifes != null && cUser.unlimited_lifes < DateTime.UtcNow)
        {
            cUser.unlimited_lifes = null;
        }

        ItemCounter.RefreshAll();

        return cUser;
    }
}
