/*
 * Gathers everything one Addison exchange carries into a single object: booking records, debtor
 * and creditor bookings, payroll records, per-line import feedback, and client, staff, account and
 * balance master data. Most lists start empty, so callers can add to them without null checks.
 * KundenNummern has no initializer and stays null until it is assigned. ImportRueckmeldung holds
 * one message per input line, and its severity starts as INFO.
 */
using Ralvitix.ModelsCS.GlobalRalvitixApi.ImportFormate;
using System;
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public class Container : ContainerBase
    {
        public string Kundenname { get; set; }
        public bool AddisonBeleg1Kurz15 { get; set; }
        public bool AddisonBeleg2Kurz15 { get; set; }
        public bool IstAmaInvoiceStapel { get; set; }

        /// <summary>
        /// Backing store for IstAmaInvoiceArt. Because it starts as an empty string, reading the
        /// property before any set returns an empty string instead of calling ToLower on null.
        /// </summary>
        private string _IstAmaInvoiceArt { get; set; } = string.Empty;
        public string IstAmaInvoiceArt
        {
            get
            {
                // The value is stored as given but read in lower case, so comparisons see one case
                // whatever the caller wrote.
                return _IstAmaInvoiceArt.ToLower();
            }
            set
            {
                _IstAmaInvoiceArt = value;
            }
        }

        public List<string> KundenNummern { get; set; }

        public List<AddisonBuchungssatz> AddisonBuchungssaetze { get; set; } = new List<AddisonBuchungssatz>();
        public List<AddisonDebitorenKreditoren> AddisonBuchungsaetzeDebitorenKreditoren { get; set; } = new List<AddisonDebitorenKreditoren>();
        public List<Lohn> AddisonLohnsaetze { get; set; } = new List<Lohn>();
        public List<ImportRueckmeldung> ImportLogging { get; set; } = new List<ImportRueckmeldung>();





        // AddisonImport
        public List<Mandant> Stammdaten { get; set; } = new List<Mandant>();
        

        public List<FirmenKundenApiReturn> kundenKomplett = new List<FirmenKundenApiReturn>();
        public List<Person> Personal { get; set; } = new List<Person>();
        public List<FirmaAnwender> KanzleiMitarbeiter { get; set; } = new List<FirmaAnwender>();



        public List<DebitorKreditor> DebitorenKreditoren { get; set; } = new List<DebitorKreditor>();
        public List<SachkontoStamm> SachkontenStamm { get; set; } = new List<SachkontoStamm>();
        public List<KontoSuSa> KontenSuSa { get; set; } = new List<KontoSuSa>();
    }

    public class ImportRueckmeldung
    {
        public int Zeilennummer { get; set; }
        public string Meldung { get; set; } = string.Empty;
        public Enumerations.FehlerArten Fehler { get; set; } = Enumerations.FehlerArten.INFO;
        public string Rueckmeldung { get; set; } = string.Empty;
    }
}
