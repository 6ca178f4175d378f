/*
 * Reads the chart of accounts and their balance list values for each configured customer number
 * and appends them as KontoSuSa rows to the shared Daten.KontenSuSa list. LeseKontenSuSa runs its
 * whole loop inside a delegate given to ThreadHelfer.RunInSTAThread. For each number it resolves
 * the Mandant, its Fibu project and the fiscal year matching the given year, then calls
 * InnerLeseKonten for general ledger, debtor and creditor accounts. InnerMapKonto turns each
 * account into one record, and SafeStr and SafeDecimal turn failed reads into an empty string or
 * null. A failure for one Mandant is logged and the loop goes on with the next.
 */
using System;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    /// <summary>
    /// Liest Konten + SuSa (Sachkonten, Debitoren, Kreditoren) fuer alle konfigurierten Mandanten
    /// und das uebergebene Wirtschaftsjahr.
    /// </summary>
    public class KontenSuSaLeser : Connect
    {
        public KontenSuSaLeser(Container daten) : base(daten) { }

        public void LeseKontenSuSa(int wirtschaftsJahr)
        {
            // Returns before any thread is started when no customer numbers are configured, and
            // logs nothing.
            if (Daten.KundenNummern == null || Daten.KundenNummern.Count == 0) return;

            ThreadHelfer.RunInSTAThread(() =>
            {
                foreach (string kNr in Daten.KundenNummern)
                {
                    // Records the list size before this Mandant, so the count logged after the
                    // three reads covers only its rows; for example, 40 before and 55 after logs
                    // 15.
                    int anfang = Daten.KontenSuSa.Count;
                    try
                    {
                        // A non-numeric customer number throws here; the outer catch logs it as a
                        // warning and the loop moves on to the next number.
                        int iNr = int.Parse(kNr);
                        dynamic mandanten = _addisonConnection.GetMandanten;
                        dynamic mandant = _addisonConnection.GetMandant[iNr];
                        if (mandant == null)
                        {
                            InnerLogToFile($"Mandant {kNr}: nicht gefunden (WJ {wirtschaftsJahr})", FehlerArten.Warnung);
                            continue;
                        }

                        dynamic fibuProject = mandant.GetFibuProject();
                        if (fibuProject == null)
                        {
                            InnerLogToFile($"Mandant {kNr}: kein FibuProject (WJ {wirtschaftsJahr})", FehlerArten.Warnung);
                            continue;
                        }

                        dynamic fibuInterface = _afibuInterOp.CreateInstance("afibu.AddFibuProjectImpClass");
                        fibuInterface.AttachMandantenNr(iNr);

                        // The start month defaults to 1 and is replaced by the begin month of the
                        // last fiscal year when that can be read, for example 7 for a year
                        // beginning in July; any failure silently keeps 1.
                        int iMonat = 1;
                        try
                        {
                            dynamic lastWj = fibuInterface.GetLastWJ();
                            if (lastWj != null) iMonat = ((DateTime)lastWj.m_Beginn).Month;
                        }
                        catch { }

                        dynamic fibuJahr = null;
                        // A failure during the search leaves fibuJahr null, so the Mandant is
                        // skipped below with a Meldung rather than a warning.
                        try { fibuJahr = fibuInterface.get_SearchFibuWJ(iMonat, wirtschaftsJahr); }
                        catch { }

                        if (fibuJahr == null)
                        {
                            InnerLogToFile($"Mandant {kNr}: WJ {wirtschaftsJahr} nicht gefunden — übersprungen.", FehlerArten.Meldung);
                            continue;
                        }

                        // Kind codes 0, 1 and 2 stand for general ledger, debtor and creditor
                        // accounts. Only the general ledger accounts pass through the IstBebucht
                        // filter; debtors and creditors are all kept.
                        InnerLeseKonten(fibuJahr.m_Sachkonten, kNr, 0, wirtschaftsJahr, true);
                        InnerLeseKonten(fibuJahr.m_Debitorkonten, kNr, 1, wirtschaftsJahr, false);
                        InnerLeseKonten(fibuJahr.m_Kreditorkonten, kNr, 2, wirtschaftsJahr, false);

                        int anzahl = Daten.KontenSuSa.Count - anfang;
                        InnerLogToFile($"Mandant {kNr} WJ {wirtschaftsJahr}: {anzahl} Konten gelesen.", FehlerArten.Meldung);
                    }
                    catch (Exception ex)
                    {
                        LogException($"Fehler Mandant {kNr} WJ {wirtschaftsJahr}", ex, FehlerArten.Warnung);
                    }
                }
            });
        }

        private void InnerLeseKonten(dynamic kontenCollection, string kundenNummer, byte kontoArt, int wirtschaftsJahr, bool mitFilter)
        {
            try
            {
                // Walks the collection with GetFirst, then GetNext on each pass, until the
                // collection returns null.
                dynamic k = kontenCollection.GetFirst;
                while (k != null)
                {
                    // The debug cap below compares against the whole shared list, including
                    // earlier Mandanten and kinds. Once 150 rows exist, each later call therefore
                    // adds at most its first passing account before it stops.
                    bool pass = !mitFilter || IstBebucht(k);
                    if (pass)
                        Daten.KontenSuSa.Add(InnerMapKonto(k, kundenNummer, kontoArt, wirtschaftsJahr));
                    // Im Debug-Modus nach 150 Konten abbrechen.
                    if (Daten.Anwender.Debug && Daten.KontenSuSa.Count >= 150) break;
                    k = kontenCollection.GetNext;
                }
            }
            catch (Exception ex)
            {
                // An exception ends only this collection. Rows added before it stay in the list,
                // and the caller goes on with the next kind.
                LogException($"Fehler beim Lesen der Konten (Art={kontoArt}, Mandant={kundenNummer}, WJ={wirtschaftsJahr})", ex, FehlerArten.Warnung);
            }
        }

        /// <summary>
        /// True wenn das Konto einen Saldo, Anfangsbestand, Soll- oder Habenwert hat.
        /// </summary>
        private static bool IstBebucht(dynamic konto)
        {
            // Treats an account as posted when any of four values is nonzero: the period-14 entry
            // of the balance, Soll and Haben arrays, or the first opening balance entry. For
            // example, balance 0, opening balance 0 and Soll 120.50 gives true.
            try
            {
                decimal saldo = 0, ab = 0, soll = 0, haben = 0;
                // Each read has its own try, so a missing or unconvertible field counts as zero
                // and does not hide the other three.
                try { saldo = Convert.ToDecimal(konto.m_Saldo[14], System.Globalization.CultureInfo.InvariantCulture); } catch { }
                try { ab    = Convert.ToDecimal(konto.m_AB[0],    System.Globalization.CultureInfo.InvariantCulture); } catch { }
                try { soll  = Convert.ToDecimal(konto.m_SaldoSoll[14],  System.Globalization.CultureInfo.InvariantCulture); } catch { }
                try { haben = Convert.ToDecimal(konto.m_SaldoHaben[14], System.Globalization.CultureInfo.InvariantCulture); } catch { }
                return saldo != 0m || ab != 0m || soll != 0m || haben != 0m;
            }
            catch { return false; }
        }

        /// <summary>
        /// Copies array indices 1 to 14 into SollBis01 to SollBis14 and HabenBis01 to HabenBis14.
        /// Index 0 of those arrays is not read, and the opening value comes from m_AB[0].
        /// </summary>
        private KontoSuSa InnerMapKonto(dynamic konto, string kundenNummer, byte kontoArt, int wirtschaftsJahr)
        {
            return new KontoSuSa
            {
                FirmenId = Daten.Anwender.Firma.Id,
                FirmenNr = Daten.Anwender.Firma.FirmenNummer,
                KundenNummer = kundenNummer,
                KontoNummer = SafeStr(() => konto.m_KontoNr),
                KontoArt = kontoArt,
                Wirtschaftsjahr = (short)wirtschaftsJahr,

                Kurzbezeichnung = SafeStr(() => konto.m_Kurzbezeichnung),

                EbWert = SafeDecimal(() => konto.m_AB[0]),

                SollBis01 = SafeDecimal(() => konto.m_SaldoSoll[1]),
                SollBis02 = SafeDecimal(() => konto.m_SaldoSoll[2]),
                SollBis03 = SafeDecimal(() => konto.m_SaldoSoll[3]),
                SollBis04 = SafeDecimal(() => konto.m_SaldoSoll[4]),
                SollBis05 = SafeDecimal(() => konto.m_SaldoSoll[5]),
                SollBis06 = SafeDecimal(() => konto.m_SaldoSoll[6]),
                SollBis07 = SafeDecimal(() => konto.m_SaldoSoll[7]),
                SollBis08 = SafeDecimal(() => konto.m_SaldoSoll[8]),
                SollBis09 = SafeDecimal(() => konto.m_SaldoSoll[9]),
                SollBis10 = SafeDecimal(() => konto.m_SaldoSoll[10]),
                SollBis11 = SafeDecimal(() => konto.m_SaldoSoll[11]),
                SollBis12 = SafeDecimal(() => konto.m_SaldoSoll[12]),
                SollBis13 = SafeDecimal(() => konto.m_SaldoSoll[13]),
                SollBis14 = SafeDecimal(() => konto.m_SaldoSoll[14]),

                HabenBis01 = SafeDecimal(() => konto.m_SaldoHaben[1]),
                HabenBis02 = SafeDecimal(() => konto.m_SaldoHaben[2]),
                HabenBis03 = SafeDecimal(() => konto.m_SaldoHaben[3]),
                HabenBis04 = SafeDecimal(() => konto.m_SaldoHaben[4]),
                HabenBis05 = SafeDecimal(() => konto.m_SaldoHaben[5]),
                HabenBis06 = SafeDecimal(() => konto.m_SaldoHaben[6]),
                HabenBis07 = SafeDecimal(() => konto.m_SaldoHaben[7]),
                HabenBis08 = SafeDecimal(() => konto.m_SaldoHaben[8]),
                HabenBis09 = SafeDecimal(() => konto.m_SaldoHaben[9]),
                HabenBis10 = SafeDecimal(() => konto.m_SaldoHaben[10]),
                HabenBis11 = SafeDecimal(() => konto.m_SaldoHaben[11]),
                HabenBis12 = SafeDecimal(() => konto.m_SaldoHaben[12]),
                HabenBis13 = SafeDecimal(() => konto.m_SaldoHaben[13]),
                HabenBis14 = SafeDecimal(() => konto.m_SaldoHaben[14]),

                LetzteAktualisierung = DateTime.Now
            };
        }

        /// <summary>
        /// A null value and a failed read both yield an empty string, so KontoNummer and
        /// Kurzbezeichnung are never null.
        /// </summary>
        private static string SafeStr(Func<object> getter)
        {
            try { return Convert.ToString(getter()) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Returns null for a missing value or a failed read, so the record keeps absent values
        /// apart from real zeros, unlike IstBebucht. Strings are parsed with the invariant culture,
        /// so "1.5" reads as 1.5 whatever the machine locale.
        /// </summary>
        private static decimal? SafeDecimal(Func<object> getter)
        {
            try
            {
                var v = getter();
                if (v == null) return null;
                return Convert.ToDecimal(v, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch { return null; }
        }
    }
}
