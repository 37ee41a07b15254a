/*
 * Checks HttpConnect's wire format and error mapping against a real Escuta server. Each test gets
 * a fresh server and an HttpConnect pointed at its Url, so the recorded path, body and header
 * belong to that test alone. A test sets the canned reply, awaits the call, then checks what the
 * server recorded.
 */
using System;
using System.Threading.Tasks;
using LibraryFlex.Helpers.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace RensaTix.Tests
{
    public class HttpConnectTests : IDisposable
    {
        readonly Escuta _servidor = new Escuta();
        readonly HttpConnect _http;

        public HttpConnectTests() =>
            _http = new HttpConnect { ConfigHttpConnect = new ConfigHttpConnect { UrlWebService = _servidor.Url } };

        public void Dispose() => _servidor.Dispose();

        /// <summary>
        /// Builds the reply shape the Flex calls parse: the payload as a string under json, plus an
        /// aErrors array that is empty or holds one sTexto message. For example, Envelope("1")
        /// serializes to {"json":"1","aErrors":[]}.
        /// </summary>
        static string Envelope(string json, string erro = null) => JsonConvert.SerializeObject(
            new { json, aErrors = erro == null ? new object[0] : new[] { new { sTexto = erro } } });

        [Fact]
        public async Task ConnectFlexWsAsyncPostsTheEnvelopeWithTheSessionAndParsesItsJson()
        {
            _servidor.Resposta = Envelope("{\"session\":\"abc\"}");
            _http.Session = "tok";
            var resposta = await _http.ConnectFlexWsAsync<JObject>("login", "Autenticar", new { usuario = "a" });
            Assert.Equal("abc", (string)resposta["session"]);
            Assert.Equal("/login.wso/CallWebService/JSON/", _servidor.Caminho);
            Assert.Equal("Bearer tok", _servidor.Autorizacao);
            // The parameters object is serialized to a string nested inside sJson, hence the
            // doubly escaped quotes, next to the function name and versao "1".
            Assert.Equal("{\"sJson\":{\"funcao\":\"Autenticar\",\"versao\":\"1\",\"parametros\":\"{\\\"usuario\\\":\\\"a\\\"}\"}}", _servidor.Corpo);
        }

        [Fact]
        public async Task ConnectWsAsyncPostsPlainJsonAndParsesTheBody()
        {
            _servidor.Resposta = "{\"a\":1}";
            var resposta = await _http.ConnectWsAsync<JObject>("Funcao", new { b = 2 });
            Assert.Equal(1, (int)resposta["a"]);
            Assert.Equal("/Funcao/JSON/", _servidor.Caminho);
            Assert.Equal("{\"b\":2}", _servidor.Corpo);
        }

        [Fact]
        public async Task ValidarSessionAsyncReturnsTheServicesInteger()
        {
            _servidor.Resposta = Envelope("1");
            Assert.Equal(1, await _http.ValidarSessionAsync("abc"));
            Assert.Equal("/login.wso/CallWebService/JSON/", _servidor.Caminho);
            Assert.Contains("\"funcao\":\"AutenticarSession\"", _servidor.Corpo);
            Assert.Contains("\"parametros\":\"{\\\"session\\\":\\\"abc\\\"}\"", _servidor.Corpo);
        }

        [Fact]
        public async Task ErrorsBecomeExceptionsWithTheirMessages()
        {
            _servidor.Resposta = Envelope("{\"a\":1}", "Falhou");
            Assert.Equal("Falhou", (await Assert.ThrowsAsync<WebServiceException>(() => _http.ConnectFlexWsAsync<JObject>("p", "f"))).DisplayMessage);

            // From here every reply is a 500, and the expected message is the default of a
            // parameterless HttpConnectException rather than anything from the body.
            _servidor.Status = 500;
            Assert.Equal(new HttpConnectException().DisplayMessage,
                (await Assert.ThrowsAsync<HttpConnectException>(() => _http.ConnectWsAsync<JObject>("f"))).DisplayMessage);

            // Without ConfigHttpConnect, both call styles fail with the same configuration
            // message.
            var semConfig = new HttpConnect();
            Assert.Equal("É necessário configurar o ConfigHttpConnect",
                (await Assert.ThrowsAsync<HttpConnectException>(() => semConfig.ConnectFlexWsAsync<JObject>("p", "f"))).DisplayMessage);
            Assert.Equal("É necessário configurar o ConfigHttpConnect",
                (await Assert.ThrowsAsync<HttpConnectException>(() => semConfig.ConnectWsAsync<JObject>("f"))).DisplayMessage);
        }

        [Fact]
        public async Task EmptyJsonGivesANewTAndAnEmptySessionSendsNoAuthorization()
        {
            _servidor.Resposta = Envelope("{}");
            _http.Session = "tok";
            await _http.ConnectFlexWsAsync<int>("p", "f");
            // The earlier call sent a header, so the null read below proves that clearing Session
            // drops Authorization from the next request.
            _http.Session = "";
            // For int, a json of "{}" is expected to give 0, the value of a new int.
            Assert.Equal(0, await _http.ConnectFlexWsAsync<int>("p", "f"));
            Assert.Null(_servidor.Autorizacao);
        }
    }
}
