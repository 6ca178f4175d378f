/*
 * Exception for config-generator failures, carrying either a fixed German default message or the
 * caller's own text.
 */
using System;

namespace Ralvitix.LogikCS.Exceptions
{
    public class ConfigGenerator : Exception
    {
        public ConfigGenerator() : base("Im Konfig-Generator ist ein Fehler aufgetreten.")
        {
        }
        public ConfigGenerator(string fehlerText) : base(fehlerText)
        {
        }
    }
}
