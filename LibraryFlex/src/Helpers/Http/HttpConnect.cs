/*
 * Posts JSON requests to a web service and turns the replies into typed results.
 * ConnectFlexWsAsync builds a page URL, wraps the call in the sJson envelope via PrepareContent,
 * and passes it to HttpRequestAsync. HttpRequestAsync sends the Session bearer token, unpacks the
 * nested json string and throws on the first reported error. ConnectWsAsync instead sends the raw
 * serialized data and deserializes the whole reply. ConfigHttpConnect must be set before either
 * call, and one HttpClient serves every request of an instance.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LibraryFlex.Exception;

namespace LibraryFlex.Helpers.Http
{
    public class HttpConnect : IHttpConnect
    {
        /// <summary>
        /// Bearer token read on every HttpRequestAsync call; change it between calls to switch or
        /// drop authentication.
        /// </summary>
        public string Session { get; set; }

        /// <summary>
        /// One client per instance, so default headers set by one request carry over to the next.
        /// </summary>
        private readonly HttpClient Http = new HttpClient();

        public HttpConnect()
        {
            
        }

        public ConfigHttpConnect ConfigHttpConnect { get; set; }

        public async Task<T> ConnectFlexWsAsync<T>(string page, string function, object data = null)
        {
            if (ConfigHttpConnect == null)
                throw new HttpConnectException("É necessário configurar o ConfigHttpConnect");

            // Plain concatenation with no separator added: with page "login" the URL is
            // UrlWebService + "login.wso/CallWebService/JSON/", so UrlWebService must end with its
            // own slash and form an absolute URI.
            var url = new Uri(ConfigHttpConnect.UrlWebService + page + ".wso" + "/CallWebService/JSON/");
            var request = PrepareContent(function, data);

            return await HttpRequestAsync<T>(url, request);
        }

        public async Task<T> ConnectWsAsync<T>(string funcao, object data = null)
        {
            if (ConfigHttpConnect != null)
            {
                // Here the URL is UrlWebService + funcao + "/JSON/", and the body is the bare
                // serialized data rather than the sJson envelope.
                var url = new Uri(ConfigHttpConnect.UrlWebService + funcao + "/JSON/");
                var request = PrepareContent(data);

                return await HttpRequestWsAsync<T>(url, request);
            }

            throw new HttpConnectException("É necessário configurar o ConfigHttpConnect");
        }

        public async Task<T> HttpRequestAsync<T>(Uri uri, StringContent content)
        {
            // Set or cleared before each post because the header lives on the shared client; an
            // empty Session sends no Authorization.
            Http.DefaultRequestHeaders.Authorization = !String.IsNullOrEmpty(Session) ? new AuthenticationHeaderValue("Bearer", Session) : null;

            var response = await Http.PostAsync(uri, content);

            // HttpStatusError always throws, so a non-OK reply never reaches the parsing below.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                response.Dispose();
                HttpStatusError(response.StatusCode);
            }

            string contentResponse = await response.Content.ReadAsStringAsync();
            HttpConnectResponse responseModel = JsonConvert.DeserializeObject<HttpConnectResponse>(contentResponse);

            T retorno;

            // The reply's json field holds T as a string; for ValidarSessionAsync, "{}" yields a
            // new int, which is 0.
            if (responseModel.Json != "{}")
            {
                retorno = JsonConvert.DeserializeObject<T>(responseModel.Json);

            }
            else
            {
                retorno = (T)Activator.CreateInstance(typeof(T));
            }

            // The result is built first but discarded when the service reports errors, and only
            // the first error's text reaches the caller.
            if (responseModel.Errors.Count > 0)
            {
                throw new WebServiceException(responseModel.Errors[0]);
            }

            return retorno;
        }

        public async Task<T> HttpRequestWsAsync<T>(Uri uri, StringContent content)
        {
            // No Authorization is set here, so the client sends whatever header the last
            // HttpRequestAsync left.
            var response = await Http.PostAsync(uri, content);

            if (response.StatusCode != HttpStatusCode.OK)
            {
                response.Dispose();
                HttpStatusError(response.StatusCode);
            }

            string contentResponse = await response.Content.ReadAsStringAsync();

            T responseModel = JsonConvert.DeserializeObject<T>(contentResponse);

            return responseModel;
        }

        /// <summary>
        /// statusCode is not read, so every status gives the default connection message.
        /// </summary>
        public void HttpStatusError(HttpStatusCode statusCode)
        {
            throw new HttpConnectException();
        }

        public StringContent PrepareContent(string function, object data = null)
        {
            // parametros is data serialized to a string inside the object, so it is
            // double-encoded: function "AutenticarSession" with data {session:"abc"} yields
            // {"sJson":{"funcao":"AutenticarSession","versao":"1","parametros":"{\"session\":\"abc\"}"}}.
            // Null data becomes the string "null".
            JObject sJson = new JObject()
            {
                ["funcao"] = function,
                ["versao"] = "1",
                ["parametros"] = JsonConvert.SerializeObject(data)
            };

            JObject jsonBody = new JObject()
            {
                ["sJson"] = sJson
            };

            string sRequestBody = jsonBody.ToString(Formatting.None);
            
            return new StringContent(sRequestBody, Encoding.UTF8, "application/json");
        }

        public StringContent PrepareContent(object data)
        {
            string JSON = JsonConvert.SerializeObject(data);
            return new StringContent(JSON, Encoding.UTF8, "application/json");
        }

        /// <summary>
        /// Asks the login page's AutenticarSession function to check the given token and returns
        /// the integer it reports; the token comes from the argument, not from Session.
        /// </summary>
        public async Task<int> ValidarSessionAsync(string session)
        {
            JObject json = new JObject()
            {
                ["session"] = session,
            };

            return await ConnectFlexWsAsync<int>("login", "AutenticarSession", json);
        }
    }
}
