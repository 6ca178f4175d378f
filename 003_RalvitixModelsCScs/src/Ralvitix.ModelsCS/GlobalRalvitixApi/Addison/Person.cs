/*
 * Plain record of a person with ids, numbers, name, firm link and exit date.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public class Person
    {
        public long Id { get; set; }
        public long Nummer { get; set; }
        public string Name { get; set; } = string.Empty;
        public long FirmenId { get; set; }
        public string FirmenNr { get; set; } = string.Empty;
        public string KundenNummer { get; set; } = string.Empty;
        /// <summary>
        /// A non-nullable DateTime, so when unset it holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Austrittsdatum { get; set; }
    }
}
