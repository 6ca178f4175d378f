/*
 * Exception that carries only the given error text as its message.
 */
using System;

namespace Ralvitix.LogikCS.Exceptions
{
    public class ZipToolsException : Exception
    {
        public ZipToolsException(string fehlerText) : base(fehlerText)
        {
        }
    }
}
