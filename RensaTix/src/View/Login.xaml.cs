/*
 * Login page that marks development mode and opens the forgot-password page in the system browser.
 * Both steps pick development or production behavior by whether the configured server URL contains
 * "dev". The LoginViewModel binding context is set after the component and the notice text are in
 * place.
 */
using System;
using RensaTix.Renders;
using RensaTix.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RensaTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login : ContentPage
    {
        public Login()
        {
            InitializeComponent();
            // A plain substring test, so a server URL with "dev" anywhere in it counts as
            // development mode.
            if (GlobalSettings.WebServerUrl.Contains("dev"))
            {
                verificadorModoDev.Text = "Você está em modo de desenvolvimento!";
            }
            BindingContext = new LoginViewModel();
        }

        private async void EsqueciMinhaSenhaTapped(object sender, EventArgs e)
        {

            if (GlobalSettings.WebServerUrl.Contains("dev"))
            {
                await Xamarin.Essentials.Browser.OpenAsync("http://dev.portalhost.example/escola/portal/#!/escolherPaginaEsqueciMinhaSenha", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);
            }
            else
            {
                await Xamarin.Essentials.Browser.OpenAsync("https://www.portalhost.example/escola/portal/#!/escolherPaginaEsqueciMinhaSenha", Xamarin.Essentials.BrowserLaunchMode.SystemPreferred);

            }
            


        }
    }
}
