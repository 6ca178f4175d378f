/*
 * Exception whose message is just the given error text.
 */
using System;

namespace Ralvitix.LogikCS.Exceptions
{
    public class AddisonException : Exception
    {
        public AddisonException(string fehlerText) : base(fehlerText)
        {
        }
    }
}
