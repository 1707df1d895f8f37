using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the profile read from the device; a new profile gets the initial items. Lives below the
/// slot count come back one per Project.refilling_time minutes (next_life_time).
/// </summary>
public class ProfileAssistant : MonoBehaviour
{
    public static ProfileAssistant main;
    public CurrentUser currentUser;
    public DateTime gameTime;
    public List<InitialItem> initialItems = new List<InitialItem>();

    void Awake()
    {
        main = this;
        gameTime = DateTime.Now;
        currentUser = UserProfileUtils.ReadProfileFromDevice();
        if (!currentUser.initialItemsGiven)
        {
            foreach (InitialItem item in initialItems)
                currentUser[item.type] = item.initialCount;
            currentUser.initialItemsGiven = true;
            SaveOnDevice();
        }
        ItemCounter.RefreshAll();
    }

    void Update()
    {
        CurrentUser u = currentUser;
        if (u == null || !Project.main) return;
        if (u[ItemID.life] >= u[ItemID.lifeslot])
        {
            u.next_life_time = null;
            return;
        }
        DateTime now = DateTime.UtcNow;
        if (!u.next_life_time.HasValue)
            u.next_life_time = now.AddMinutes(Project.main.refilling_time);
        else if (u.next_life_time.Value <= now)
        {
            u[ItemID.life]++;
            u.next_life_time = u[ItemID.life] < u[ItemID.lifeslot] ? u.next_life_time.Value.AddMinutes(Project.main.refilling_time) : (DateTime?)null;
        }
        else return;
        SaveOnDevice();
        ItemCounter.RefreshAll();
    }

    public void SaveOnDevice()
    {
        UserProfileUtils.WriteProfileOnDevice(currentUser);
        // playTime now holds the time up to here.
        gameTime = DateTime.Now;
    }
}
