/*
 * View model for signing in: it binds Usuario, Senha and a busy flag, and Logar calls the shared
 * HttpClientHelper. On success it stores the returned Session on that helper, saves the pair to
 * SQLite and to SettingsKeys, then replaces the main page with MasterPageView. On a service error
 * or an HttpRequestException it clears the busy flag and shows an alert. SelecionarUsuario calls
 * Logar directly with a saved pair, while CmdLogar and CmdFechar expose signing in and closing the
 * top modal page for binding.
 */
using System.ComponentModel;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using LibraryFlex.Exception;
using LibraryFlex.Helpers.Http;
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.View;
using Xamarin.Forms;

namespace RensaTix.ViewModel
{
    public class LoginViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// DependencyService.Get returns one global instance by default, so the Session set here is
        /// the same one WebViewModel, MasterMenu and the tests read.
        /// </summary>
        private readonly HttpClientHelper _httpClientHelper = DependencyService.Get<HttpClientHelper>();
        private string _usuario;
        private string _senha;
        private bool _isLogando;

        public LoginViewModel()
        {
            CmdLogar = new Command(async () => await Logar());
            CmdFechar = new Command(async () => await Application.Current.MainPage.Navigation.PopModalAsync());
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ICommand CmdLogar { get; }
        public ICommand CmdFechar { get; }

        public string Usuario
        {
            get => _usuario;
            set { _usuario = value; OnPropertyChanged(); }
        }

        public string Senha
        {
            get => _senha;
            set { _senha = value; OnPropertyChanged(); }
        }

        public bool IsLogando
        {
            get => _isLogando;
            // IsHiddenInputs is derived from this flag, so its change is announced too; without
            // the second event, bindings on IsHiddenInputs would not refresh.
            set { _isLogando = value; OnPropertyChanged(); OnPropertyChanged(nameof(IsHiddenInputs)); }
        }

        public bool IsHiddenInputs => !IsLogando;

        public async Task Logar()
        {
            IsLogando = true;
            try
            {
                var usuario = await _httpClientHelper.Logar(Usuario, Senha);
                _httpClientHelper.Session = usuario.Session;
                DatabaseHelper.GetConnection().InsertOrReplace(new UsuarioLoginModel { Usuario = Usuario, Senha = Senha });
                SettingsKeys.Usuario = Usuario;
                SettingsKeys.Senha = Senha;
                Application.Current.MainPage = new MasterPageView();
            }
            catch (ExceptionBase ex)
            {
                // Cleared before awaiting the alert, so the inputs come back while the alert is
                // still open.
                IsLogando = false;
                await Application.Current.MainPage.DisplayAlert(GlobalSettings.AppName, ex.DisplayMessage, "OK");
            }
            catch (HttpRequestException)
            {
                // The server could not be reached at all.
                IsLogando = false;
                // A new HttpConnectException is built only to take its DisplayMessage wording for
                // the alert.
                await Application.Current.MainPage.DisplayAlert(GlobalSettings.AppName, new HttpConnectException().DisplayMessage, "OK");
            }
        }

        private void OnPropertyChanged([CallerMemberName] string propriedade = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propriedade));
        }
    }
}
