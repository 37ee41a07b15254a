/*
 * Runs a loopback HTTP server for tests. The constructor picks a free port and starts listening,
 * and a background loop answers each request with the current Status and Resposta. For the latest
 * request only, it keeps the path, body and Authorization header. Tests set the reply fields
 * before a call and read the recorded ones after awaiting it.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Xunit;

// The app's tests share Xamarin.Forms' static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RensaTix.Tests
{
    /// <summary>An HTTP listener on 127.0.0.1 that records the request and answers what the test sets.</summary>
    sealed class Escuta : IDisposable
    {
        readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// This runs before the constructor body, so the prefix added there already carries the
        /// port.
        /// </summary>
        public string Url { get; } = $"http://127.0.0.1:{PortaLivre()}/";
        public string Resposta = "", Caminho, Corpo, Autorizacao;
        public int Status = 200;

        public Escuta()
        {
            _listener.Prefixes.Add(Url);
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    Caminho = context.Request.Url.AbsolutePath;
                    Corpo = new StreamReader(context.Request.InputStream).ReadToEnd();
                    Autorizacao = context.Request.Headers["Authorization"];
                    context.Response.StatusCode = Status;
                    context.Response.Close(Encoding.UTF8.GetBytes(Resposta), false);
                }
            });
        }

        public static int PortaLivre()
        {
            // Binding to port 0 lets the OS choose an unused port, which is read back and released
            // so HttpListener can claim it.
            var porta = new TcpListener(IPAddress.Loopback, 0);
            porta.Start();
            try { return ((IPEndPoint)porta.LocalEndpoint).Port; }
            finally { porta.Stop(); }
        }

        public void Dispose() => _listener.Close();
    }
}
