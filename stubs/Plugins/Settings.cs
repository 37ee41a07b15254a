// Stand-in for Xam.Plugins.Settings (Plugin.Settings), not served here: string values kept in a
// file in the app's data folder, so they survive a restart.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only string values are offered here, while the ISettings of Xam.Plugins.Settings also has
    /// overloads for other types such as bool, int and DateTime.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool AddOrUpdateValue(string key, string value);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    class FileSettings : ISettings
    {
        static string Arquivo => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "settings.json");

        static Dictionary<string, string> Ler() => File.Exists(Arquivo)
            ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(Arquivo))
            : new Dictionary<string, string>();

        public string GetValueOrDefault(string key, string defaultValue) =>
            Ler().TryGetValue(key, out var value) ? value : defaultValue;

        public bool AddOrUpdateValue(string key, string value)
        {
            var valores = Ler();
            valores[key] = value;
            File.WriteAllText(Arquivo, JsonConvert.SerializeObject(valores));
            return true;
        }
    }
}
