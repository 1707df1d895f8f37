// Stand-in for Easy Save 2 (ES2, ES2Settings): one JSON file per tag in Application.persistentDataPath.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class ES2Settings
{
    public enum SaveLocation { File }

    public ES2Settings(SaveLocation location) { }
}

public static class ES2
{
    static readonly JsonSerializerSettings json = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };

    static string PathOf(string tag)
    {
        return Path.Combine(Application.persistentDataPath, tag + ".es2.json");
    }

    /// <summary>
    /// The settings argument is never read, unlike Easy Save, which uses it to choose where and how
    /// the data is saved.
    /// </summary>
    public static void Save<T>(T data, string tag, ES2Settings settings)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(tag), JsonConvert.SerializeObject(data, json));
    }

    public static T Load<T>(string tag, ES2Settings settings)
    {
        return JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(tag)), json);
    }

    public static bool Exists(string tag, ES2Settings settings)
    {
        return File.Exists(PathOf(tag));
    }
}
