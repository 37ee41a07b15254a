/*
 * Holds app-wide settings in one static class: server addresses, an institution number, version,
 * app and database names, and a store link picked by platform.
 */
using System;

using Xamarin.Forms;

namespace RensaTix
{
    // o aplicativo tem que ser generico para alterar so esse aqui
    public static class GlobalSettings
    {       
        public const string WebServerUrl1 = "https://server.example/app1/";
        public const string WebServerUrl2 = "https://server.example/app2/";
         
        public static int instituicao = 0;
        public const int versao = 3;
        public const string AppName = "BRINEZA";
        public const string DbName = "brineza";
        /// <summary>
        /// Unlike the consts above, this is a static field, so it can be reassigned at runtime; it
        /// starts equal to WebServerUrl1.
        /// </summary>
        public static String WebServerUrl = "https://server.example/app1/";
        /// <summary>
        /// The platform is checked once, when the class is initialised; any platform other than
        /// Android gets the second link.
        /// </summary>
        public static Uri StoreLink =
            Device.RuntimePlatform == "Android" ?
            new Uri("https://play.google.com/store/apps/details?id=com.example.app") :
            new Uri("https://apps.apple.com/br/app/example-app/id000000000");

    }
}
