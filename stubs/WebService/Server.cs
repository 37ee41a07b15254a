// Stand-in for the school's web service: on a loopback URL, answers login.wso's Autenticar (users
// from usuarios.json beside it) and AutenticarSession (the sessions it issued) in LibraryFlex's envelope.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RensaTix.WebService
{
    public static class Server
    {
        public static HttpListener Start(string url)
        {
            var usuarios = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "usuarios.json")));
            var sessions = new HashSet<string>();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                    Answer(await listener.GetContextAsync(), usuarios, sessions);
            });
            return listener;
        }

        static void Answer(HttpListenerContext context, JArray usuarios, HashSet<string> sessions)
        {
            string payload = null, erro = null;
            if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.EndsWith("login.wso/CallWebService/JSON/"))
            {
                var sJson = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd())["sJson"];
                var parametros = JObject.Parse((string)sJson["parametros"]);
                switch ((string)sJson["funcao"])
                {
                    case "Autenticar":
                        if (usuarios.Any(u => (string)u["usuario"] == (string)parametros["usuario"] && (string)u["senha"] == (string)parametros["senha"]))
                        {
                            var session = Guid.NewGuid().ToString("N");
                            sessions.Add(session);
                            payload = new JObject { ["session"] = session }.ToString(Formatting.None);
                        }
                        else
                        {
                            payload = "{}";
                            erro = "Usuário ou senha inválidos.";
                        }
                        break;
                    case "AutenticarSession":
                        payload = sessions.Contains((string)parametros["session"] ?? "") ? "1" : "0";
                        break;
                }
            }
            if (payload == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            var envelope = new JObject
            {
                ["json"] = payload,
                ["logado"] = erro == null ? 1 : 0,
                ["aErrors"] = erro == null ? new JArray() : new JArray(new JObject { ["sTexto"] = erro })
            };
            context.Response.ContentType = "application/json";
            context.Response.Close(Encoding.UTF8.GetBytes(envelope.ToString(Formatting.None)), false);
        }

        static void Main(string[] args)
        {
            var url = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
            Start(url);
            Console.WriteLine("Listening on " + url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
