/*
 * Holds the base web service URL that HttpConnect builds request addresses from.
 */
namespace LibraryFlex.Helpers.Http
{
    public class ConfigHttpConnect
    {
        public string UrlWebService { get; set; }
    }
}
