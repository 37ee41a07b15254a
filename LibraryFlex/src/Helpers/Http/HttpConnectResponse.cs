/*
 * Models the reply envelope that HttpRequestAsync deserializes. Json carries the real result as an
 * embedded JSON string, Errors lists service faults, and Action describes a follow-up target with
 * parameters and data. ErrorModel and HttpClientResponseActionModel are nested shapes of that
 * envelope, mapped from the service's key names by JsonProperty.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LibraryFlex.Helpers.Http
{
    public class HttpConnectResponse
    {
        /// <summary>
        /// A string, not an object; "{}" here means no result and makes HttpRequestAsync create a
        /// default T.
        /// </summary>
        [JsonProperty("json")]
        public string Json { get; set; }

        [JsonProperty("logado")]
        public int Logado { get; set; }

        [JsonProperty("semlet")]
        public string Semlet { get; set; }

        [JsonProperty("isJson")]
        public int IsJson { get; set; }

        [JsonProperty("trocarSenha")]
        public int TrocarSenha { get; set; }

        [JsonProperty("log")]
        public int Log { get; set; }

        [JsonProperty("sexo")]
        public string Sexo { get; set; }

        [JsonProperty("action")]
        public HttpClientResponseActionModel Action { get; set; }

        /// <summary>
        /// HttpRequestAsync throws a WebServiceException built from the first entry when the list
        /// is non-empty.
        /// </summary>
        [JsonProperty("aErrors")]
        public List<ErrorModel> Errors { get; set; }
    }

    public class ErrorModel
    {
        [JsonProperty("iNumero")]
        public int Numero { get; set; }

        [JsonProperty("iLinha")]
        public int Linha { get; set; }

        [JsonProperty("sTexto")]
        public string Texto { get; set; }

        [JsonProperty("sTarget")]
        public string Target { get; set; }

        [JsonProperty("bUserError")]
        public bool UserError { get; set; }

        [JsonProperty("sCaption")]
        public string Caption { get; set; }
    }

    public class HttpClientResponseActionModel
    {
        [JsonProperty("irPara")]
        public string IrPara { get; set; }

        [JsonProperty("parametros")]
        public List<string> Parametros { get; set; }

        [JsonProperty("dados")]
        public string Dados { get; set; }
    }
}
