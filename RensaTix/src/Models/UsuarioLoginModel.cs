/*
 * SQLite row for a saved login, keyed by Usuario, so InsertOrReplace overwrites.
 */
using SQLite;

namespace RensaTix.Models
{
    public class UsuarioLoginModel
    {
        [PrimaryKey]
        public string Usuario { get; set; }
        public string Senha { get; set; }
    }
}
