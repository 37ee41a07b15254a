/*
 * Exception for errors reported by the service; its DisplayMessage comes from a fixed default, a
 * string, or an ErrorModel.
 */
using LibraryFlex.Exception;

namespace LibraryFlex.Helpers.Http
{
    public class WebServiceException : ExceptionBase
    {
        public WebServiceException()
        {
            DisplayMessage = "Erro não identificado.";
        }

        public WebServiceException(string message)
        {
            DisplayMessage = message;
        }

        /// <summary>
        /// Keeps only Texto; the other error fields are dropped.
        /// </summary>
        public WebServiceException(ErrorModel error)
        {
            DisplayMessage = error.Texto;
        }
    }
}
