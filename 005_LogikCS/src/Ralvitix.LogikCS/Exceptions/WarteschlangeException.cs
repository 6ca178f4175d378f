/*
 * Defines the exception for queue errors. The parameterless constructor supplies a fixed default
 * message, while the other constructor passes the caller's text to the base exception as Message.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools;
using System;
using System.Diagnostics;
using System.Linq;
using Ralvitix.ModelsCS;

namespace Ralvitix.LogikCS.Exceptions
{
    public class WarteschlangeException : Exception
    {
        public WarteschlangeException() : base("Warteschlangen-Fehler")
        {
        }
        /// <summary>
        /// Only fehlerText reaches Message. The stack text assembled below is not added to it.
        /// </summary>
        public WarteschlangeException(string fehlerText) : base(fehlerText)
        {
            StackTrace st = new StackTrace();
            int stCounter = st.FrameCount;
            string message = fehlerText + "\n\n";
            st.GetFrames().ToList().ForEach(frame => { message += $"{stCounter}.: {frame.GetMethod()}\n"; stCounter--; });
        }
    }
}
