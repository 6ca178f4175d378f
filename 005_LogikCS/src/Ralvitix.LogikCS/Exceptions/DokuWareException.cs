/*
 * Exception that passes the given error text on as its message.
 */
using System;

namespace Ralvitix.LogikCS.Exceptions
{
    public class DokuWareException : Exception
    {
        public DokuWareException(string fehlerText) : base(fehlerText)
        {
        }
    }
}
