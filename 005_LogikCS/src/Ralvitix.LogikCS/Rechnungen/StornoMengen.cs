using System;

namespace Ralvitix.LogikCS.Rechnungen
{
    /// <summary>
    /// Reine Berechnung des Storno-Umfangs einer Teilrechnung.
    ///
    /// Ein Storno darf nur den OFFENEN Rest eines Anteils zurueckgeben. Der Beleg kommt
    /// erst frei, wenn der Anteil vollstaendig storniert ist. Negative oder zu grosse
    /// Rueckgaben werden blockiert statt berechnet.
    /// </summary>
    public static class StornoMengen
    {
        /// <summary>Ausgangslage einer Teilrechnung zur Storno-Ermittlung.</summary>
        public sealed class ZaehlerStand
        {
            /// <summary>Zur Abrechnung angegebene Importzahl.</summary>
            public int AnteilImporte { get; set; }
            /// <summary>Zur Abrechnung angegebene Belegzahl.</summary>
            public int AnteilBelege { get; set; }
            /// <summary>Bereits zurückgegebene Importe.</summary>
            public int StorniertImporte { get; set; }
            /// <summary>Bereits zurückgegebene Belege.</summary>
            public int StorniertBelege { get; set; }

            /// <summary>Noch nicht zurückgegebene Importe.</summary>
            public int OffeneImporte { get { return AnteilImporte - StorniertImporte; } }
            /// <summary>Noch nicht zurückgegebene Belege.</summary>
            public int OffeneBelege { get { return AnteilBelege - StorniertBelege; } }
        }

        /// <summary>
        /// Only a result: the passed ZaehlerStand is not changed, so the caller must store the
        /// NeuStorniert values itself.
        /// </summary>
        public sealed class Rueckgabe
        {
            /// <summary>Der kuenftige Stand der stornierten Importe.</summary>
            public int NeuStorniertImporte { get; set; }
            /// <summary>Der kuenftige Stand der stornierten Belege.</summary>
            public int NeuStorniertBelege { get; set; }
            /// <summary>Die tatsaechlich zurueckgegebenen Importe.</summary>
            public int RueckgabeImporte { get; set; }
            /// <summary>Die tatsaechlich zurueckgegebenen Belege.</summary>
            public int RueckgabeBelege { get; set; }
            /// <summary>true wenn der Anteil damit vollstaendig storniert ist (dann kommt der Beleg frei).</summary>
            public bool WirdVollFrei { get; set; }
        }

        /// <summary>
        /// Zero is allowed for both counts; it leaves the counts unchanged and reports WirdVollFrei
        /// if the share was already fully cancelled.
        /// </summary>
        public static Rueckgabe BerechneRueckgabe(ZaehlerStand stand, int rueckgabeImporte, int rueckgabeBelege)
        {
            if (stand == null) { throw new ArgumentNullException("stand"); }
            // Negatives are rejected first, because they would pass the open-rest checks and lower
            // the cancelled counts.
            if (rueckgabeImporte < 0 || rueckgabeBelege < 0)
            {
                throw new ArgumentOutOfRangeException("rueckgabeImporte",
                    String.Format("Rückgabe darf nicht negativ sein (Importe={0}, Belege={1}).",
                        rueckgabeImporte, rueckgabeBelege));
            }
            // Example: share 10, cancelled 4, so 6 open; returning 7 throws.
            if (rueckgabeImporte > stand.OffeneImporte)
            {
                throw new ArgumentOutOfRangeException("rueckgabeImporte",
                    String.Format("Es sollen {0} Importe zurückgegeben werden, offen sind aber nur {1}.",
                        rueckgabeImporte, stand.OffeneImporte));
            }
            if (rueckgabeBelege > stand.OffeneBelege)
            {
                throw new ArgumentOutOfRangeException("rueckgabeBelege",
                    String.Format("Es sollen {0} Belege zurückgegeben werden, offen sind aber nur {1}.",
                        rueckgabeBelege, stand.OffeneBelege));
            }

            int neuImporte = stand.StorniertImporte + rueckgabeImporte;
            int neuBelege = stand.StorniertBelege + rueckgabeBelege;
            // WirdVollFrei needs both counts to reach their share; all imports returned but one
            // document still open gives false.
            return new Rueckgabe()
            {
                NeuStorniertImporte = neuImporte,
                NeuStorniertBelege = neuBelege,
                RueckgabeImporte = rueckgabeImporte,
                RueckgabeBelege = rueckgabeBelege,
                WirdVollFrei = (neuImporte == stand.AnteilImporte && neuBelege == stand.AnteilBelege)
            };
        }

        /// <summary>
        /// Returns the whole open rest; with nothing open this is a zero return with WirdVollFrei
        /// true.
        /// </summary>
        public static Rueckgabe BerechneVollstorno(ZaehlerStand stand)
        {
            if (stand == null) { throw new ArgumentNullException("stand"); }
            // If a count already cancelled exceeds its share, the open rest is negative and the
            // negative check throws.
            return BerechneRueckgabe(stand, stand.OffeneImporte, stand.OffeneBelege);
        }
    }
}
