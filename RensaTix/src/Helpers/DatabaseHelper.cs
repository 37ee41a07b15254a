/*
 * Hands out one SQLite connection, opened on the first call and shared by every later caller, to a
 * .db3 file named by GlobalSettings.DbName in the local application data folder, which is created
 * if missing.
 */
using System;
using System.IO;
using SQLite;

namespace RensaTix.Helpers
{
    public static class DatabaseHelper
    {
        private static SQLiteConnection _connection;

        public static SQLiteConnection GetConnection()
        {
            return _connection ?? (_connection = new SQLiteConnection(Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create),
                GlobalSettings.DbName + ".db3")));
        }
    }
}
