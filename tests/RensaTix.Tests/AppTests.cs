using System;
using System.IO;
using System.Linq;
using LibraryFlex.Helpers.Http;
using RensaTix.Device;
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.View;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using XFComponents.Ext;
using Xunit;

namespace RensaTix.Tests
{
    /// <summary>The app started as the head starts it, on the stand-in phone, against the stand-in web service.</summary>
    public class AppTests
    {
        static readonly string Servidor = $"http://127.0.0.1:{Escuta.PortaLivre()}/";

        static AppTests()
        {
            // On Linux, .NET reads LocalApplicationData from XDG_DATA_HOME, so both the database
            // and the settings file land in this empty temporary folder.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory().FullName);
            WebService.Server.Start(Servidor);
        }

        static string Iniciar() => Phone.Start(Servidor);

        /// <summary>
        /// Restarts the app, opens the Login page from the saved-login list, fills both entries by
        /// AutomationId and taps enter, then returns the screen printed once the login work has
        /// settled.
        /// </summary>
        static string Entrar(string usuario, string senha)
        {
            Iniciar();
            Phone.Execute("tap btnAdicionarUsuario");
            Phone.Execute("type txtUsuario " + usuario);
            Phone.Execute("type txtSenha " + senha);
            return Phone.Execute("tap btnEnter");
        }

        /// <summary>
        /// DependencyService's global instance, the same helper the app uses, so tests can read or
        /// plant a Session.
        /// </summary>
        static HttpClientHelper Http => DependencyService.Get<HttpClientHelper>();

        [Fact]
        public void StartListsSavedLoginsAndKeepsUuidApp()
        {
            Iniciar();
            var uuid = SettingsKeys.UuidApp;
            DatabaseHelper.GetConnection().InsertOrReplace(new UsuarioLoginModel { Usuario = "salvo", Senha = "x" });
            // A second start is needed because SelecionarUsuario reads the table only in its
            // constructor; UuidApp must also be non-empty and unchanged across the restart.
            var tela = Iniciar();
            Assert.IsType<SelecionarUsuario>(Application.Current.MainPage);
            Assert.Contains("row: salvo", tela);
            Assert.NotEqual("", uuid);
            Assert.Equal(uuid, SettingsKeys.UuidApp);
        }

        [Fact]
        public void RightPasswordOpensTheMainScreenAndSavesTheLogin()
        {
            Entrar("aluno", "1234");
            Assert.IsType<MasterPageView>(Application.Current.MainPage);
            Assert.Contains(DatabaseHelper.GetConnection().Table<UsuarioLoginModel>(), u => u.Usuario == "aluno" && u.Senha == "1234");
            Assert.Equal("aluno", SettingsKeys.Usuario);
        }

        [Fact]
        public void WrongPasswordShowsTheServicesMessageAndTheInputsAgain()
        {
            var tela = Entrar("aluno", "errada");
            Assert.Contains("alert: BRINEZA: Usuário ou senha inválidos.", tela);
            // The failed login must leave exactly one modal page, the Login page, with its enter
            // button visible again.
            Assert.IsType<Login>(Application.Current.MainPage.Navigation.ModalStack.Single());
            Assert.Contains("button btnEnter: Entrar", tela);
            Phone.Execute("tap Cancelar");
            Assert.Empty(Application.Current.MainPage.Navigation.ModalStack);
        }

        [Fact]
        public void NoServerShowsTheConnectionMessage()
        {
            Iniciar();
            Http.ConfigHttpConnect.UrlWebService = $"http://127.0.0.1:{Escuta.PortaLivre()}/";
            try
            {
                Assert.Contains("alert: BRINEZA: " + new HttpConnectException().DisplayMessage, Entrar("aluno", "1234"));
            }
            finally
            {
                Http.ConfigHttpConnect.UrlWebService = Servidor;
            }
        }

        [Fact]
        public void TappingASavedLoginSignsIn()
        {
            Iniciar();
            DatabaseHelper.GetConnection().InsertOrReplace(new UsuarioLoginModel { Usuario = "professor", Senha = "abcd" });
            // Restarted so the row planted directly in SQLite shows up; tapping it by its text
            // signs in with the stored Senha.
            Iniciar();
            Phone.Execute("tap professor");
            Assert.IsType<MasterPageView>(Application.Current.MainPage);
        }

        [Fact]
        public void DevServerShowsTheWarningAndRecoveryReachesTheBrowser()
        {
            // A server URL containing dev sends Portal and the login screen down their dev branch;
            // Start also leaves GlobalSettings.WebServerUrl set to it until the next start.
            Phone.Start(Servidor + "dev/");
            Assert.Contains("label: Você está em modo de desenvolvimento!", Phone.Execute("tap btnAdicionarUsuario"));
            Assert.Contains("error: NotImplementedInReferenceAssemblyException", Phone.Execute("tap Esqueceu sua senha?"));
        }

        [Fact]
        public void PortalCarriesTheSessionAndNotificacoesMovesIt()
        {
            var tela = Entrar("aluno", "1234");
            // Servidor contains no dev, so the www portal is expected, carrying the live Session,
            // and after Notificações the same address with the notifications anchor appended.
            var portal = "web: https://www.portalhost.example/escola/portal/?session=";
            Assert.Contains(portal + Http.Session + "\n", tela);
            Assert.Contains(portal + Http.Session + "#!/notificacoes\n", Phone.Execute("tap Notificações"));
        }

        [Fact]
        public void LinksFollowThePortalRules()
        {
            Entrar("aluno", "1234");
            var documento = "https://www.portalhost.example/escola/portal/boletim.pdf";
            // open acts as a click in the web view: a PDF link, a biblioteca path and a javascript
            // navigation.to call are each expected to open PdfViewer on the address shown, and
            // back returns to the web view between them.
            Assert.Contains("(RensaTix.View.PdfViewer)\nweb: " + documento, Phone.Execute("open " + documento));
            Phone.Execute("back");
            Assert.Contains("(RensaTix.View.PdfViewer)\nweb: https://www.portalhost.example/escola/biblioteca/\n",
                Phone.Execute("open https://www.portalhost.example/escola/portal/biblioteca/acervo"));
            Phone.Execute("back");
            Assert.Contains("(RensaTix.View.PdfViewer)\nweb: https://middleware.example/nota\n",
                Phone.Execute("open javascript:navigation.to('https://middleware.example/nota')"));
            Phone.Execute("back");
            // A link outside the portal is expected to end in that error while staying on the
            // WebView page.
            var fora = Phone.Execute("open https://outro.example/");
            Assert.Contains("error: NotImplementedInReferenceAssemblyException", fora);
            Assert.Contains("(RensaTix.View.WebView)", fora);
            // A loading popup pushed before an in-portal navigation must be gone after it, and the
            // address must move to the agenda anchor.
            DependencyService.Get<PopupManager>().LoadingPopup("Carregando...");
            Assert.Contains("(RensaTix.View.WebView)\ntoolbar: Notificações\nweb: https://www.portalhost.example/escola/portal/#!/agenda\n",
                Phone.Execute("open https://www.portalhost.example/escola/portal/#!/agenda"));
            Assert.Empty(PopupPage.Stack);
        }

        [Fact]
        public void ResumeKeepsAKnownSessionAndDropsAnUnknownOne()
        {
            Entrar("aluno", "1234");
            // Pause and resume are expected to check the Session with the service: a known one
            // keeps MasterPageView, and an unknown one returns to the saved-login list with the
            // Session cleared.
            Phone.Execute("pause");
            Phone.Execute("resume");
            Assert.IsType<MasterPageView>(Application.Current.MainPage);
            Http.Session = "desconhecida";
            Phone.Execute("pause");
            Phone.Execute("resume");
            Assert.IsType<SelecionarUsuario>(Application.Current.MainPage);
            Assert.Equal("", Http.Session);
        }

        [Fact]
        public void SairReturnsToUserSelection()
        {
            Entrar("aluno", "1234");
            // Sair is found by its text; afterwards the saved-login list must be the main page and
            // the Session must be empty.
            Phone.Execute("tap Sair");
            Assert.IsType<SelecionarUsuario>(Application.Current.MainPage);
            Assert.Equal("", Http.Session);
        }
    }
}
