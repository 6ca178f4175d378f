/*
 * Exception type for this converter's errors; ConfigGenerator throws it when T matches none of the
 * import interfaces.
 */
using System;

namespace Ralvitix.AddisonToKK.Logik
{
    public class AddisonToKkException : Exception
    {
        public AddisonToKkException()
        {
        }

        public AddisonToKkException(string fehlerText) : base(fehlerText)
        {
        }
    }
}
