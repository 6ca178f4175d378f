/*
 * Result of an import run: counters for bookings, documents and lines, a free-text log and
 * per-line feedback entries, all initialised so callers can add to them without null checks.
 */
using System.Collections.Generic;
using System.Text;

namespace Ralvitix.AddisonToKK.Models.Addison
{
    public class ImportReturn
    {
        public int ZaehlerBuchungen { get; set; } = 0;
        public int ZaehlerBelege { get; set; } = 0;
        public int ZaehlerZeilen { get; set; } = 0;
        public StringBuilder LogMeldungen { get; set; } = new StringBuilder();
        public List<ImportRueckmeldung> ImportRueckMeldungen { get; set; } = new List<ImportRueckmeldung>();
    }
}
