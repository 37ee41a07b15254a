/*
 * Base exception whose DisplayMessage holds text meant for the user.
 */
using System;

namespace LibraryFlex.Exception
{
    public class ExceptionBase : System.Exception
    {
        public string DisplayMessage { get; set; } 
    }
}
