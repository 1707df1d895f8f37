using System;
using UnityEngine;

/// <summary>
/// Keeps the service data (saved beside the profile) and the values read from it.
/// </summary>
public class ServiceAssistant : MonoBehaviour
{
    const string SaveTag = "STagServiceData";
    static readonly ES2Settings esSP = new ES2Settings(ES2Settings.SaveLocation.File);

    public static ServiceAssistant main;
    public ServiceData sData = new ServiceData();
    public DateTime spin_raward_time;

    void Awake()
    {
        main = this;
        if (ES2.Exists(SaveTag, esSP))
            sData = ES2.Load<ServiceData>(SaveTag, esSP);
        Refresh();
    }

    public void SaveData()
    {
        ES2.Save(sData, SaveTag, esSP);
    }

    // Reads the derived values again (after sData was replaced).
    public void Refresh()
    {
        long ticks;
        spin_raward_time = long.TryParse(sData["spin_raward_time"], out ticks) ? new DateTime(ticks) : DateTime.MinValue;
    }

    public static string GetAppLink(RuntimePlatform platform)
    {
        if (platform == RuntimePlatform.IPhonePlayer && Project.main)
            return "https://itunes.apple.com/app/id" + Project.main.ios_AppID;
        return "https://play.google.com/store/apps/details?id=" + Application.identifier;
    }
}
