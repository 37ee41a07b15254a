/*
 * DependencyService-registered HttpConnect subclass whose constructor points it at
 * GlobalSettings.WebServerUrl; Logar calls the login service's Autenticar with usuario and senha
 * and reads back a Usuario, and ValidarSession checks the Session that LoginViewModel stores on
 * this helper.
 */
using System.Threading.Tasks;
using LibraryFlex.Helpers.Http;
using RensaTix.Helpers;
using RensaTix.Models;
using Xamarin.Forms;

[assembly: Dependency(typeof(HttpClientHelper))]

namespace RensaTix.Helpers
{
    public class HttpClientHelper : HttpConnect
    {
        public HttpClientHelper()
        {
            ConfigHttpConnect = new ConfigHttpConnect { UrlWebService = GlobalSettings.WebServerUrl };
        }

        public Task<Usuario> Logar(string usuario, string senha)
        {
            return ConnectFlexWsAsync<Usuario>("login", "Autenticar", new { usuario, senha });
        }

        public Task<int> ValidarSession()
        {
            return ValidarSessionAsync(Session);
        }
    }
}
