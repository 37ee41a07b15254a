/*
 * Hosts the portal in a web view and checks each navigation before it loads. Library links, office
 * documents, off-portal addresses, middleware addresses and history queries are cancelled and sent
 * either to an in-app PdfViewer page or to the system browser. Other portal pages load in place.
 * When a navigation finishes, all popups are closed through the PopupManager that the constructor
 * resolves.
 */
using System;
using System.IO;
using RensaTix.Models;
using RensaTix.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XFComponents.Ext;
using Xamarin.Essentials;
using System.Linq;
using Rg.Plugins.Popup.Extensions;

namespace RensaTix.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebView : ContentPage
    {
        private readonly PopupManager _popupManager;
        private Usuario _usuario;

        public Usuario Usuario => _usuario;

        public WebView()
        {
            InitializeComponent();
            BindingContext = new WebViewModel();

            _popupManager = DependencyService.Get<PopupManager>();
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so the hardware back button never
            // leaves this page.
            return true;
        }

        private void WebViewUi_Navigating(object sender, WebNavigatingEventArgs e)
        {
            // Path.GetExtension takes the text from the last dot, so ".../file.pdf?id=1" yields
            // ".pdf?id=1", which matches none of the extensions below.
            string extensao = Path.GetExtension(e.Url);
            // A library link is cancelled and the fixed library address is opened instead.
            if (e.Url.Contains("biblioteca"))
            {
                e.Cancel = true;
                string urlBiblioteca = "https://www.portalhost.example/escola/biblioteca/";
                Navigation.PushAsync(new PdfViewer(urlBiblioteca));
            }
            else if (extensao == ".pdf" ||
                extensao == ".doc"
                || extensao == ".docx"
                || extensao == ".ppt"
                || extensao == ".pptx"
                || extensao == ".xls"
                || extensao == ".xlsx"
                || !e.Url.Contains("portalhost")
                || e.Url.Contains("https://middleware.example")
                || e.Url.Contains("consultaHistorico"))
            {
                // A URL containing "navigation.to" wraps the real address. Any other matching URL
                // is cancelled and routed as it stands.
                if (!(e.Url.Contains("navigation.to")))
                {
                    e.Cancel = true;

                    // Portal and middleware addresses open in the in-app PdfViewer. Anything else
                    // goes to the system browser.
                    if (e.Url.Contains("portalhost") || e.Url.Contains("https://middleware.example"))
                    {
                        Navigation.PushAsync(new PdfViewer(e.Url));
                    }
                    else
                    {
                        AbrirPaginaNoNavegador(e.Url);
                    }
                }
                else
                {
                    // A wrapped link without "https" is not cancelled, so the web view loads it
                    // unchanged.
                    if (e.Url.Contains("https"))
                    {
                        string[] splitted = e.Url.Split('(', ')', '\'');
                        e.Cancel = true;

                        // The routing test uses the whole wrapper URL, not the extracted address.
                        if (e.Url.Contains("portalhost") || e.Url.Contains("https://middleware.example"))
                        {
                            Navigation.PushAsync(new PdfViewer(splitted[2]));
                        }
                        else
                        {
                            AbrirPaginaNoNavegador(splitted[2]);
                        }
                    }
                }
            }
        }
        private async void AbrirPaginaNoNavegador(string url)
        {
            await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }

        private void WebViewUi_OnNavigated(object sender, WebNavigatedEventArgs e)
        {
            // Every popup is closed after each finished navigation, whether or not this page
            // opened it.
            _popupManager.CloseAllPopup();
        }
    }
}
