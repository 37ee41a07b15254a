/*
 * Contract for the web service client that HttpConnect implements. HttpRequestWsAsync and the
 * one-argument PrepareContent are public on the class but not part of this interface.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace LibraryFlex.Helpers.Http
{
    public interface IHttpConnect
    {
        ConfigHttpConnect ConfigHttpConnect { get; set; }
        Task<T> ConnectFlexWsAsync<T>(string page, string function, object data = null);
        Task<T> ConnectWsAsync<T>(string page, object data = null);
        Task<T> HttpRequestAsync<T>(System.Uri uri, StringContent content);
        void HttpStatusError(HttpStatusCode statusCode);
        StringContent PrepareContent(string function, object data = null);
        Task<int> ValidarSessionAsync(string session);
    }
}
