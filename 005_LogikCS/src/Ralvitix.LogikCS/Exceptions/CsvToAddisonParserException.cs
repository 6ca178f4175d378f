using System;

namespace Ralvitix.LogikCS.Exceptions
{
    /// <summary>
    /// Eine Eingabedatei lässt sich nicht in Buchungssätze umsetzen (Konverter nach DATEV/ADDISON)
    /// </summary>
    public class CsvToAddisonParserException : Exception
    {
        public CsvToAddisonParserException(string fehlerText) : base(fehlerText)
        {
        }
    }
}
