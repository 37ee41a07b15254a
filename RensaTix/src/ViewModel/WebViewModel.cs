/*
 * Binding source for the web page: Url starts at the portal address with the shared helper's
 * Session as a query value, and the notifications command moves it to the portal's notifications
 * anchor. Only Url raises PropertyChanged; Title and IconeNotification never do.
 */
using System.ComponentModel;
using System.Windows.Input;
using RensaTix.Helpers;
using Xamarin.Forms;

namespace RensaTix.ViewModel
{
    public class WebViewModel : INotifyPropertyChanged
    {
        private readonly HttpClientHelper _httpClientHelper = DependencyService.Get<HttpClientHelper>();
        private string _url;

        public WebViewModel()
        {
            Url = PortalComSessao;
            CmdOpenNotifications = new Command(() => Url = PortalComSessao + "#!/notificacoes");
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Title => GlobalSettings.AppName;

        public string IconeNotification => "notificacao.png";

        public ICommand CmdOpenNotifications { get; }

        public string Url
        {
            get => _url;
            set { _url = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Url))); }
        }

        // The portal of the server's environment, as Login chooses the recovery page.
        private static string Portal => GlobalSettings.WebServerUrl.Contains("dev")
            ? "http://dev.portalhost.example/escola/portal/"
            : "https://www.portalhost.example/escola/portal/";

        /// <summary>
        /// Read on each use, so the constructor and the command take whatever Session the helper
        /// holds at that moment; for Session abc this gives the portal address followed by
        /// ?session=abc, and an empty Session leaves ?session= with nothing after it.
        /// </summary>
        private string PortalComSessao => Portal + "?session=" + _httpClientHelper.Session;
    }
}
