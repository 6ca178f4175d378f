/*
 * Defines the exception for network errors. Creating it with a text also mails an error report
 * with that text and the current call stack, so a mail goes out on construction even if it is
 * never thrown; the parameterless form only sets a default message.
 */
using System;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.LogikCS.Tools;
using System.Linq;
using System.Diagnostics;
using Ralvitix.ModelsCS;

namespace Ralvitix.LogikCS.Exceptions
{
    public class NetzwerkException : Exception
    {
        public NetzwerkException() : base("Netzwerkfehler")
        {
        }
        public NetzwerkException(string fehlerText) : base(fehlerText)
        {
            StackTrace st = new StackTrace();
            int stCounter = st.FrameCount;
            string message = fehlerText + "\n\n";
            // Frames are numbered downward from FrameCount, innermost first. With 3 frames, this
            // constructor is listed as "3.:" and the outermost caller as "1.:".
            st.GetFrames().ToList().ForEach(frame => { message += $"{stCounter}.: {frame.GetMethod()}\n"; stCounter--; });
            Ralvitix.LogikCS.Tools.Mails.SendAdminMail(new Mail { Ueberschrift = "Fehler", Text = message, FehlerArt = FehlerArten.Netzwerk, Empfaenger = "entwickler@firma.example" }, true);
        }
    }
}
