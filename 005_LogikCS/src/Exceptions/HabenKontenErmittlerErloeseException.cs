using System;

namespace Ralvitix.LogikCS.Exceptions
{
    public class HabenKontenErmittlerErloeseException : Exception
    {
        public HabenKontenErmittlerErloeseException(string fehlerText) : base(fehlerText)
        {
        }
    }
}
