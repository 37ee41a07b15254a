/*
 * Sets up the Xamarin.Forms app: it creates the local login table, shows the user-selection page,
 * and gives the install a GUID on first start. On resume, if the master page is showing, it checks
 * the HTTP session behind a loading popup and goes back to user selection when the check fails.
 */
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.View;
using RensaTix.ViewModel;
using SQLite;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RensaTix
{
    public partial class App : Application
    {
        private readonly HttpClientHelper _httpClientHelper;
        private readonly XFComponents.Ext.PopupManager _popupManager;

        public App()
        {
            InitializeComponent();
            // The table is created before any page is built or shown.
            StartDatabases();
            MainPage = new SelecionarUsuario();
            _httpClientHelper = DependencyService.Get<HttpClientHelper>();
            _popupManager = DependencyService.Get<XFComponents.Ext.PopupManager>();
        }

        private void StartDatabases()
        {
            DatabaseHelper.GetConnection().CreateTable<UsuarioLoginModel>();
        }

        protected override void OnStart()
        {
            // A GUID is generated only when the stored value is empty, so an existing one is kept.
            if (SettingsKeys.UuidApp == "")
            {
                SettingsKeys.UuidApp = System.Guid.NewGuid().ToString();
            }
        }

        protected async override void OnResume()
        {
            // Only the master page triggers the session check; other pages resume with no popup.
            if ( MainPage.GetType() == typeof(MasterPageView))
            {
                await _popupManager.LoadingPopup("Carregando...");
                await CheckLogin();
                _popupManager.ClosePopup();
            }
        }

        private async Task CheckLogin()
        {
            var login = await _httpClientHelper.ValidarSession();

            // A result of 0 means the session is invalid, so the app returns to user selection and
            // clears the stored session.
            if (login.Equals(0))
            {
                MainPage = new SelecionarUsuario();
                _httpClientHelper.Session = "";
            }
        }
    }
}
