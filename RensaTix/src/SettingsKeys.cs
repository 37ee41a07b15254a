/*
 * Persists four string values through the cross-platform settings plugin, each as a static
 * property that pairs a private key with a default. Reads return the stored value, or the matching
 * default field when nothing is saved under that key. Writes add the entry or overwrite the one
 * already under the same key.
 */
using System.Collections.Generic;

using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace RensaTix
{
    public static class SettingsKeys
    {
        /// <summary>
        /// Expression-bodied, so CrossSettings.Current is looked up on each access rather than
        /// cached in a field.
        /// </summary>
        private static ISettings AppSettings => CrossSettings.Current;

        #region Setting Constants

        /// <summary>
        /// These strings are the storage identifiers; renaming one orphans values saved under the
        /// old key, and its getter then returns the default.
        /// </summary>
        private const string UsuarioKey = "usuario";
        private const string SenhaKey = "senha";

        private const string NotificationIdKey = "NotificationId";

        private const string UuidAppKey = "UuidApp";
        #endregion
        private static readonly string UsuarioDefault = "";
        private static readonly string SenhaDefault = "";

        private static readonly string NotificationIdDefault = "";

        private static readonly string UuidAppDefault = "";

        public static string Usuario
        {
            get => AppSettings.GetValueOrDefault(UsuarioKey, UsuarioDefault);
            // Writing goes straight to storage, so a later get returns this value.
            set => AppSettings.AddOrUpdateValue(UsuarioKey, value);
        }

        public static string Senha
        {
            get => AppSettings.GetValueOrDefault(SenhaKey, SenhaDefault);
            set => AppSettings.AddOrUpdateValue(SenhaKey, value);
        }

        public static string NotificationId
        {
            get => AppSettings.GetValueOrDefault(NotificationIdKey, NotificationIdDefault);
            set => AppSettings.AddOrUpdateValue(NotificationIdKey, value);
        }

        public static string UuidApp
        {
            get => AppSettings.GetValueOrDefault(UuidAppKey, UuidAppDefault);
            set => AppSettings.AddOrUpdateValue(UuidAppKey, value);
        }

    }
}
