/*
 * Login reply model; its Session is stored on the HTTP helper.
 */
namespace RensaTix.Models
{
    public class Usuario
    {
        public string Session { get; set; }
    }
}
