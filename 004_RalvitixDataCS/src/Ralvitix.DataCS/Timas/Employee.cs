/*
 * Plain data holder for one employee: numeric id, first and last name, email, number, Timas and
 * Windows login names, entry and exit dates, and five boolean status flags.
 */
using System;

namespace Ralvitix.DataCS.Timas
{
    public class Employee
    {
        public long Id { get; set; }
        public string Vorname { get; set; } = string.Empty;
        public string Nachname { get; set; } = string.Empty;
        /// <summary>
        /// EMail and Nummer have no initializer, so they start as null while the other strings
        /// start empty.
        /// </summary>
        public string EMail { get; set; }
        public string Nummer { get; set; }
        public string TimasLoginName { get; set; } = string.Empty;
        public string WindowsLoginName { get; set; } = string.Empty;
        /// <summary>
        /// Both dates default to DateTime.MinValue instead of being nullable, so readers must
        /// compare against MinValue to tell an unset date.
        /// </summary>
        public DateTime Eintrittsdatum { get; set; } = DateTime.MinValue;
        public DateTime Austrittsdatum { get; set; } = DateTime.MinValue;
        public bool IstKrank { get; set; }
        public bool IstUrlaub { get; set; }
        public bool IstSchule { get; set; }
        public bool IstDienstreise { get; set; }
        public bool IstFreizeitausgleich { get; set; }
    }
}
