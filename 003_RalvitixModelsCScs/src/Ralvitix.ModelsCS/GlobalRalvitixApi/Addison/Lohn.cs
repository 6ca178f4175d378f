/*
 * Builds one fixed-width "L" record by keeping each value in a typed private field and exposing it
 * as a string. Setters accept any string and use Microsoft.VisualBasic IsNumeric or IsDate as a
 * gate, falling back to 0 or DateTime.MinValue when the check fails. Getters render the field
 * again with a zero-padded format, so output width follows the format rather than the input. An
 * untouched instance therefore yields all-zero numbers and the minimum date. The properties are
 * independent, so they may be set in any order.
 */
using System;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi.Addison
{
    public class Lohn
    {
        /// <summary>
        /// Fixed at "L"; the private setter keeps callers from changing the record type.
        /// </summary>
        public string Satzart { get; private set; } = "L";

        private int _Firmennummer = 0;
        /// <summary>
        /// Example: setting "42" stores 42 and reads back "0000042", and "abc" stores 0; a value
        /// wider than seven digits is printed in full, so the padding sets only a minimum width.
        /// </summary>
        public string Firmennummer
        {
            get
            {
                return this._Firmennummer.ToString("0000000");
            }
            set
            {
                // Input that IsNumeric accepts but int.Parse rejects, such as "1.5" or a number
                // beyond int range, throws here instead of falling back to 0.
                this._Firmennummer = Microsoft.VisualBasic.Information.IsNumeric(value) ? int.Parse(value) : 0;
            }
        }

        private int _Personalnummer = 0;
        public string Personalnummer
        {
            get
            {
                return this._Personalnummer.ToString("00000000");
            }
            set
            {
                this._Personalnummer = Microsoft.VisualBasic.Information.IsNumeric(value) ? int.Parse(value) : 0;
            }
        }

        private int _Lohnart = 0;
        public string Lohnart
        {
            get
            {
                return this._Lohnart.ToString("0000");
            }
            set
            {
                this._Lohnart = Microsoft.VisualBasic.Information.IsNumeric(value) ? int.Parse(value) : 0;
            }
        }

        private int _Kostenstelle = 0;
        public string Kostenstelle
        {
            get
            {
                return this._Kostenstelle.ToString("000000000");
            }
            set
            {
                this._Kostenstelle = Microsoft.VisualBasic.Information.IsNumeric(value) ? int.Parse(value) : 0;
            }
        }

        private int _Kostentraeger = 0;
        public string Kostentraeger
        {
            get
            {
                return this._Kostentraeger.ToString("000000000");
            }
            set
            {
                this._Kostentraeger = Microsoft.VisualBasic.Information.IsNumeric(value) ? int.Parse(value) : 0;
            }
        }

        private int _Abrechnungstag = 0;
        public string Abrechnungstag
        {
            get
            {
                return this._Abrechnungstag.ToString("00");
            }
            set
            {
                this._Abrechnungstag = Microsoft.VisualBasic.Information.IsNumeric(value) ? int.Parse(value) : 0;
            }
        }

        private DateTime _Abrechnungszeitraum = DateTime.MinValue;
        public string Abrechnungszeitraum
        {
            get
            {
                // Uses the current culture's short date pattern, so the text differs between
                // machines; an unset or unparseable value prints DateTime.MinValue in that
                // pattern.
                return this._Abrechnungszeitraum.ToShortDateString();
            }
            set
            {
                // DateTime.Parse also reads the current culture, so the same input can map to
                // different dates on differently configured systems.
                this._Abrechnungszeitraum = Microsoft.VisualBasic.Information.IsDate(value) ? DateTime.Parse(value) : DateTime.MinValue;
            }
        }

        private decimal _Lohnsatz = 0;
        public string Lohnsatz
        {
            get
            {
                // Rounds to two decimal places and pads to at least six integer digits, so 12.5
                // reads back as "000012.50"; the decimal separator comes from the current culture.
                return this._Lohnsatz.ToString("000000.00");
            }
            set
            {
                this._Lohnsatz = Microsoft.VisualBasic.Information.IsNumeric(value) ? decimal.Parse(value) : 0;
            }
        }

        private decimal _Prozentsatz = 0;
        public string Prozentsatz
        {
            get
            {
                return this._Prozentsatz.ToString("0000.00");
            }
            set
            {
                this._Prozentsatz = Microsoft.VisualBasic.Information.IsNumeric(value) ? decimal.Parse(value) : 0;
            }
        }

        private decimal _AnzahlTage = 0;
        public string AnzahlTage
        {
            get
            {
                // Only two integer digits are padded here, so 7.5 becomes "07.50" while 123 still
                // prints as "123.00".
                return this._AnzahlTage.ToString("00.00");
            }
            set
            {
                this._AnzahlTage = Microsoft.VisualBasic.Information.IsNumeric(value) ? decimal.Parse(value) : 0;
            }
        }

        private decimal _AnzahlStunden = 0;
        public string AnzahlStunden
        {
            get
            {
                return this._AnzahlStunden.ToString("0000.00");
            }
            set
            {
                this._AnzahlStunden = Microsoft.VisualBasic.Information.IsNumeric(value) ? decimal.Parse(value) : 0;
            }
        }

        private decimal _Betrag = 0;
        public string Betrag
        {
            get
            {
                return this._Betrag.ToString("000000.00");
            }
            set
            {
                this._Betrag = Microsoft.VisualBasic.Information.IsNumeric(value) ? decimal.Parse(value) : 0;
            }
        }
    }
}
