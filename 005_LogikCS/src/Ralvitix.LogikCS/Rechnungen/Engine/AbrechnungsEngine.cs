/*
 * Turns delivered counter rows into invoice positions. Rows are grouped per tenant by
 * KundenNummer, and each row's ZaehlerThemenId is looked up in the configuration. Every relevant
 * theme adds the chosen counter field to the sum of its target position. Once all rows of a tenant
 * are summed, price rules are resolved for every positive sum. An unconfigured or incompletely
 * configured theme, or a missing price, blocks the whole tenant: it then yields exceptions, but no
 * positions and no audit entries. Unblocked tenants get positions in the fixed Reihenfolge,
 * numbered tenant.position, and the tax rate is set at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Wandelt die gelieferten Zählerdaten über die gepflegte Zählerkonfiguration in
    /// abrechenbare Beiträge um, summiert sie je Zielposition und lässt die jeweilige
    /// Preisregel rechnen.
    ///
    /// Die Engine kommt ohne Datenbank, ohne Netz und ohne Konfigurationsdatei aus und ist
    /// damit isoliert testbar.
    ///
    /// Quelle der Wahrheit ist ausschließlich die gepflegte Konfiguration. Ein gelieferter,
    /// aber nicht konfigurierter ZaehlerThemenId wäre ein Widerspruch im System und wird
    /// blockierend gemeldet — lieber kein falsches Geld als ein stiller 0-Euro-Freibrief.
    /// </summary>
    public static class AbrechnungsEngine
    {
        /// <summary>
        /// Reihenfolge der Positionen innerhalb eines Mandanten.
        /// </summary>
        private static IEnumerable<Zielposition> Reihenfolge() { yield return Zielposition.Staffel;
            yield return Zielposition.Importe;
            yield return Zielposition.Belege;
            yield return Zielposition.Lohn; }

        /// <summary>
        /// Positions are appended to the passed Rechnung, so any positions already on it stay; the
        /// numbering of new positions still starts at 1.1. Without a Rechnung a new one is used.
        /// </summary>
        public static AbrechnungsErgebnis Abrechnen(
            Preisliste buchungenPreisliste,
            Preisliste lohnPreisliste,
            List<ZaehlerDatenReturn> zaehler,
            List<ZaehlerThemaAbrechnung> konfiguration,
            Rechnung rechnung = null)
        {
            var ziel = rechnung ?? new Rechnung();
            var ausnahmen = new List<AbrechnungsAusnahme>();
            var blockierte = new List<string>();
            var auditspur = new List<ZaehlerBeitrag>();
            // With no counter rows the result carries the untouched invoice and empty lists, and
            // SetSteuersatz is not called on this path.
            if (zaehler == null || zaehler.Count == 0) return new AbrechnungsErgebnis(ziel, ausnahmen, blockierte, auditspur);

            var konfErgebnis = konfiguration ?? new List<ZaehlerThemaAbrechnung>();
            // Several configuration entries may share one ZaehlerThemenId. All of them are applied
            // to each matching row, so one row can feed several positions, or the same field
            // twice.
            var konfig       = konfErgebnis.GroupBy(x => x.ZaehlerThemenId).ToDictionary(g => g.Key, g => g.ToList());

            // Mandanten in der Reihenfolge aufbereiten, in der sie geliefert werden (numerisch).
            var mandanten = zaehler.GroupBy(x => x.KundenNummer)
                .OrderBy(x => double.TryParse(x.Key, out var n) ? n : double.MaxValue);

            // mandantenPosition only advances for tenants that are billed, so blocked tenants
            // leave no gap in the numbering.
            int mandantenPosition = 1;
            // Keys that do not parse as a number, including null, sort last via double.MaxValue,
            // and OrderBy keeps ties in delivery order. Example: keys "20", "abc", "3" are
            // processed as 3, 20, abc.
            foreach (var mandant in mandanten)
            {
                string kundennummer = mandant.Key ?? string.Empty;
                // The short name comes from the first row of the group; differing names on later
                // rows are ignored.
                string name         = mandant.First().Kurzbezeichnung ?? string.Empty;

                // Exceptions and audit entries are collected per tenant first, so a blocked
                // tenant's audit entries can be dropped while its exceptions are still reported.
                var mengen   = new Dictionary<Zielposition, decimal>();
                var eigene   = new List<AbrechnungsAusnahme>();
                bool blockiert = false;
                var auditspurMandant = new List<ZaehlerBeitrag>();

                foreach (var z in mandant)
                {
                    // An unknown theme blocks the tenant, but the loop goes on, so every further
                    // problem of the same tenant is reported in the same run. The reported
                    // quantity is imports plus receipts.
                    if (!konfig.TryGetValue(z.ZaehlerThemenId, out var themen))
                    {
                        blockiert = true;
                        eigene.Add(new AbrechnungsAusnahme(AusnahmeGrund.ZaehlerthemaUnkonfiguriert, kundennummer, name,
                            z.AnzahlImporte + z.AnzahlBelege, blockierend: true,
                            $"Zählerthema {z.ZaehlerThemenId} ist nicht konfiguriert. Die Abrechnung dieses Mandanten ist gesperrt, bis das Thema gepflegt ist.",
                            z.ZaehlerThemenId));
                        continue;
                    }

                    bool importeBeigetragen = false;
                    bool belegeBeigetragen  = false;

                    foreach (var thema in themen)
                    {
                        // MengeAus yields 0 for Mengenfeld.Keine, which is why the incompleteness
                        // check below must run before anything is added.
                        decimal menge = MengeAus(z, thema.Mengenfeld);

                        if (!thema.Abrechnungsrelevant)
                        {
                            // Bewusst nicht abrechnungsrelevant — das ist eine fachliche Entscheidung,
                            // nicht ein Fehler. Wir melden sie, damit der Vergleich sie sieht.
                            eigene.Add(new AbrechnungsAusnahme(AusnahmeGrund.NichtRelevantGemeldet, kundennummer, name, menge, blockierend: false,
                                string.IsNullOrWhiteSpace(thema.Bemerkung) ? $"Zählerthema {z.ZaehlerThemenId} ist bewusst nicht abrechnungsrelevant." : thema.Bemerkung,
                                z.ZaehlerThemenId));
                            continue;
                        }

                        if (thema.Zielposition == Zielposition.Keine || thema.Mengenfeld == Mengenfeld.Keine)
                        {
                            // Relevant, aber unvollständig gepflegt — die Daten sind nutzlos, also
                            // blockieren wir diesen Mandanten statt etwas zu raten.
                            blockiert = true;
                            eigene.Add(new AbrechnungsAusnahme(AusnahmeGrund.ZaehlerthemaUnvollstaendigKonfiguriert, kundennummer, name,
                                z.AnzahlImporte + z.AnzahlBelege, blockierend: true,
                                $"Zählerthema {z.ZaehlerThemenId} ist als abrechnungsrelevant markiert, aber ohne Zielposition oder Mengenfeld gepflegt.",
                                z.ZaehlerThemenId));
                            continue;
                        }

                        // Sums accumulate across rows and themes. Example: two rows with 40 and 60
                        // imports, both mapped to Importe, give 100.
                        if (!mengen.ContainsKey(thema.Zielposition)) mengen[thema.Zielposition] = 0m;
                        mengen[thema.Zielposition] += menge;

                        // The flags record which counter fields actually reached a position;
                        // fields of non-relevant or incomplete themes never set them.
                        if (thema.Mengenfeld == Mengenfeld.AnzahlImporte) importeBeigetragen = true;
                        else if (thema.Mengenfeld == Mengenfeld.AnzahlBelege) belegeBeigetragen = true;
                    }

                    // Was zu diesem Zähler zählt, steht zweimal — auf der Rechnung (in die Importe
                    // bzw. Belege eingerechnet) und hier, einzeln je Zähler. Nur so lässt
                    // sich die Auswirkung eines Zählerthemas je Mandant überhaupt nachvollziehen.
                    if (importeBeigetragen || belegeBeigetragen)
                    {
                        // Only fields that were used are logged. Example: a row with 5 imports and
                        // 3 receipts whose themes only map AnzahlBelege is logged as 0 and 3, and
                        // the 5 imports are reported as unmapped below.
                        auditspurMandant.Add(new ZaehlerBeitrag(
                            z.Id, z.ZaehlerThemenId, kundennummer,
                            importeBeigetragen ? z.AnzahlImporte : 0,
                            belegeBeigetragen  ? z.AnzahlBelege  : 0));

                        // Unmapped quantities are only reported when the row's other field was
                        // billed. A row whose themes are all non-relevant gets neither an audit
                        // entry nor this warning.
                        if (!importeBeigetragen && z.AnzahlImporte > 0)
                            eigene.Add(new AbrechnungsAusnahme(AusnahmeGrund.MengeFehlteimMapping, kundennummer, name,
                                z.AnzahlImporte, blockierend: false,
                                $"Zählerthema {z.ZaehlerThemenId} bildet das Feld AnzahlImporte nicht ab, der Zähler trägt dort aber {z.AnzahlImporte}. Diese Menge wird von keiner Position aufgegriffen.",
                                z.ZaehlerThemenId));
                        if (!belegeBeigetragen && z.AnzahlBelege > 0)
                            eigene.Add(new AbrechnungsAusnahme(AusnahmeGrund.MengeFehlteimMapping, kundennummer, name,
                                z.AnzahlBelege, blockierend: false,
                                $"Zählerthema {z.ZaehlerThemenId} bildet das Feld AnzahlBelege nicht ab, der Zähler trägt dort aber {z.AnzahlBelege}. Diese Menge wird von keiner Position aufgegriffen.",
                                z.ZaehlerThemenId));
                    }
                }

                // Preisregeln vorab auflösen: eine fehlende Regel blockiert den Mandanten,
                // bevor irgendeine Position erzeugt wird.
                var regelnProZiel = new Dictionary<Zielposition, List<IPreisRegel>>();
                foreach (var paar in mengen)
                {
                    // Zero or negative sums need no price rule, so a missing price for an unused
                    // position does not block the tenant.
                    if (paar.Value <= 0m) continue;
                    var regeln = RegelnFuer(paar.Key, buchungenPreisliste, lohnPreisliste, paar.Value, kundennummer, name, eigene);
                    // On null, RegelnFuer has already recorded the blocking exception. The loop
                    // continues so that every missing rule gets reported.
                    if (regeln == null) blockiert = true;
                    else regelnProZiel[paar.Key] = regeln;
                }

                // Bekommt ein Mandant keine Rechnung, darf er auch nicht als „in Position abgerechnet“
                // erscheinen. Blockiert heißt blockiert — egal an welcher Stelle sich das zeigt.
                if (blockiert)
                {
                    foreach (var paar in mengen)
                    {
                        // Only positions whose rules were resolved get this note; positions
                        // without rules already carry a PreisregelFehlt exception.
                        if (paar.Value <= 0m || !regelnProZiel.ContainsKey(paar.Key)) continue;
                        eigene.Add(new AbrechnungsAusnahme(AusnahmeGrund.MandantBlockiertUnberechnet, kundennummer, name, paar.Value, blockierend: false,
                            $"Position '{paar.Key}' wäre abrechenbar gewesen, wurde aber nicht abgerechnet, weil dieser Mandant aus einem anderen Grund blockiert ist.",
                            zielposition: paar.Key));
                    }
                }

                // Exceptions of all tenants go into the result, blocked ones included.
                ausnahmen.AddRange(eigene);

                if (blockiert)
                {
                    blockierte.Add(kundennummer); // Mandant wird bewusst nicht berechnet.
                    continue;
                }

                // Audit entries are only kept for billed tenants, so the audit trail matches the
                // positions on the invoice.
                auditspur.AddRange(auditspurMandant);

                int posInMandant = 1;
                // Output order is always Staffel, Importe, Belege, Lohn, whatever order the sums
                // were collected in. RegelnFuer returns null for every other target, so
                // regelnProZiel never holds one.
                foreach (var zielposition in Reihenfolge())
                {
                    if (!regelnProZiel.TryGetValue(zielposition, out var regeln)) continue;
                    // The key is present because regelnProZiel is filled only from entries of
                    // mengen.
                    decimal menge = mengen[zielposition];

                    foreach (var regel in regeln)
                    {
                        var ergebnis = regel.Berechne(menge);
                        // A rule returns null when it has nothing to bill, for example the
                        // surcharge rule while the sum stays within the largest tier. Such a rule
                        // uses up no position number.
                        if (ergebnis == null) continue;

                        var position = ergebnis.AlsRechnungsposition();
                        // The tenant label is put on its own line in front, so each position shows
                        // which tenant it belongs to.
                        position.Name     = $"Mandant: {name} ({kundennummer})" + Environment.NewLine + position.Name;
                        // Example: the first and second position produced for the second billed
                        // tenant become 2.1 and 2.2.
                        position.Position = $"{mandantenPosition}.{posInMandant}";
                        posInMandant++;

                        ziel.Rechnungspositionen.Add(position);
                    }
                }

                mandantenPosition++;
            }

            // The standard rate from AbrechnungsSteuer is set once for the whole invoice, after
            // all positions were added.
            ziel.SetSteuersatz(AbrechnungsSteuer.Regelsteuersatz);

            return new AbrechnungsErgebnis(ziel, ausnahmen, blockierte, auditspur);
        }

        /// <summary>
        /// Reads the configured field from the counter row; any other field, Keine included, yields
        /// 0.
        /// </summary>
        private static decimal MengeAus(ZaehlerDatenReturn z, Mengenfeld feld)
        {
            switch (feld)
            {
                case Mengenfeld.AnzahlImporte: return z.AnzahlImporte;
                case Mengenfeld.AnzahlBelege:  return z.AnzahlBelege;
                default:                       return 0m;
            }
        }

        /// <summary>
        /// Wählt die Preisregel für eine Zielposition. Liefert null und meldet eine
        /// blockierende Ausnahme, wenn die nötige Preisliste oder ein Preis fehlt.
        /// </summary>
        private static List<IPreisRegel> RegelnFuer(Zielposition zielposition, Preisliste buchungen, Preisliste lohn, decimal menge,
            string kundennummer, string name, List<AbrechnungsAusnahme> ausnahmen)
        {
            // Staffel and Lohn share the tier logic but read different price lists. Importe and
            // Belege use one unit price from the bookings list, where a price of zero or below
            // counts as missing.
            switch (zielposition)
            {
                case Zielposition.Staffel:
                    return StaffelRegeln(buchungen, "Buchungssätze", "Buchungssätze", menge, zielposition, kundennummer, name, ausnahmen);
                case Zielposition.Lohn:
                    return StaffelRegeln(lohn, "Lohn-Buchungssätze", "Lohn-Buchungssätze", menge, zielposition, kundennummer, name, ausnahmen);

                case Zielposition.Importe:
                    if (buchungen == null || buchungen.PreisProImport <= 0m)
                    { ausnahmen.Add(FehlendeRegel(zielposition, "Preis je Import", menge, kundennummer, name)); return null; }
                    return new List<IPreisRegel> { new UnitPriceRegel(buchungen.PreisProImport, "Importe ins Buchhaltungssystem") };

                case Zielposition.Belege:
                    if (buchungen == null || buchungen.PreisProBeleg <= 0m)
                    { ausnahmen.Add(FehlendeRegel(zielposition, "Preis je Beleg", menge, kundennummer, name)); return null; }
                    return new List<IPreisRegel> { new UnitPriceRegel(buchungen.PreisProBeleg, "Angehängte Belege") };

                // Any other target, Keine included, has no rule and blocks the tenant.
                default:
                    ausnahmen.Add(FehlendeRegel(zielposition, "Zielposition", menge, kundennummer, name));
                    return null;
            }
        }

        /// <summary>
        /// Builds the tier rule from the list rows, plus a surcharge rule starting at the largest
        /// tier quantity when a step size is set. A missing or empty list is a blocking missing
        /// rule.
        /// </summary>
        private static List<IPreisRegel> StaffelRegeln(Preisliste liste, string bezeichnung, string mengeneinheit, decimal menge,
            Zielposition zielposition, string kundennummer, string name, List<AbrechnungsAusnahme> ausnahmen)
        {
            if (liste == null || liste.PreislistenZeilen == null || liste.PreislistenZeilen.Count == 0)
            { ausnahmen.Add(FehlendeRegel(zielposition, "Staffel", menge, kundennummer, name)); return null; }

            var staffel = new PackageTierRegel(liste.PreislistenZeilen, bezeichnung, mengeneinheit);
            var regeln  = new List<IPreisRegel> { staffel };

            // With a step size the surcharge rule is always added, even when the quantity stays
            // within the tiers, because it then returns null. Example: largest tier 1000, step 250
            // and quantity 1300 give an excess of 300 and Ceiling(300/250) = 2 blocks.
            if (liste.UeberhangSchrittgroesse >= 1)
            {
                regeln.Add(new BlockSurchargeRegel(
                    grenze: staffel.GroessteStaffelmenge,
                    schrittgroesse: liste.UeberhangSchrittgroesse,
                    preisJeBlock: liste.UeberhangPreis,
                    bezeichnung: "Weitere " + bezeichnung));
            }
            else if (menge > staffel.GroessteStaffelmenge)
            {
                // Without a step size an excess is only reported; it is neither billed nor
                // blocking, so the tenant is still invoiced. Example: largest tier 1000 and
                // quantity 1250 record 250 as unbilled.
                ausnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.UeberhangOhneRegel, kundennummer, name, menge - staffel.GroessteStaffelmenge, false,
                    $"Die Menge übersteigt die größte Staffelzeile ({staffel.GroessteStaffelmenge:N0}), es ist aber kein Überhangmodell hinterlegt. Der Überhang bleibt unberechnet.",
                    zielposition: zielposition));
            }

            return regeln;
        }

        /// <summary>
        /// Builds the blocking PreisregelFehlt exception; was names the missing piece in the
        /// message.
        /// </summary>
        private static AbrechnungsAusnahme FehlendeRegel(Zielposition zielposition, string was, decimal menge,
            string kundennummer, string name) => new AbrechnungsAusnahme(
                AusnahmeGrund.PreisregelFehlt, kundennummer, name, menge, blockierend: true,
                $"Für die Position '{zielposition}' ist keine Preisregel hinterlegt ({was} fehlt). Die Abrechnung dieses Mandanten ist gesperrt — es wird bewusst keine 0-Euro-Position erzeugt.",
                zielposition: zielposition);
    }
}
