/*
 * Exception for failed connections, carrying either a fixed retry-later message or a
 * caller-supplied one.
 */
using LibraryFlex.Exception;

namespace LibraryFlex.Helpers.Http
{
    public class HttpConnectException : ExceptionBase
    {
        /// <summary>
        /// Used by HttpStatusError for every non-OK status.
        /// </summary>
        public HttpConnectException()
        {
            DisplayMessage = "Não foi possível conectar com o servidor.\nPor favor tente novamente mais tarde.";
        }

        public HttpConnectException(string message)
        {
            DisplayMessage = message;
        }
    }
}
