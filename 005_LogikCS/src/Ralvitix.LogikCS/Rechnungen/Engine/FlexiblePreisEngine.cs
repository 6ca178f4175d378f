/*
 * Turns the counter rows of one counting run into invoice lines, client by client, by linking each
 * counter topic through configuration rows to price positions and pricing them with rule objects.
 * Abrechnen groups rows by customer number, sums quantities per position, asks RegelnAus and
 * StaffelRegeln for rules, and only writes lines for a client when nothing along the way was
 * missing. Any missing topic, position or price blocks the whole client: it is reported as
 * exceptions instead of being billed at zero. Exceptions, blocked customer numbers and per-row
 * booking contributions are collected across all clients and returned together with the target
 * invoice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralvitix.ModelsCS.GlobalRalvitixApi;

namespace Ralvitix.LogikCS.Rechnungen.Engine
{
    /// <summary>
    /// Der flexible Weg zur Rechnungsposition: nicht fest vier Positionen, sondern beliebig viele Preispositionen,
    /// die ueber die Konfigurationszeilen mit den Themen des Zaehlerlaufs verbunden sind.
    ///
    /// Bewusst klein und ohne Kenntnis der Datenbank: die Engine sieht nur die uebergebenen Daten.
    /// </summary>
    public static class FlexiblePreisEngine
    {
        /// <summary>
        /// Rechnet alle Zaehlerdaten eines Zaehlerlaufs gegen die Konfiguration ab.
        /// </summary>
        /// <param name="rechnung">
        /// Die bestehende Rechnung, der die Rechnungspositionen angehaengt werden. Fehlt sie, baut die Engine
        /// eine neue auf.
        /// </param>
        public static AbrechnungsErgebnis Abrechnen(
            List<Preisposition> positionen,
            Dictionary<long, PreispositionPreis> preiseNachPosition,
            List<ThemaPositionZuordnung> konfiguration,
            List<ZaehlerDatenReturn> zaehler,
            Rechnung rechnung = null)
        {
            // When an invoice is passed in, its existing lines are kept and new lines are appended
            // to them.
            Rechnung ziel = rechnung ?? new Rechnung();
            List<AbrechnungsAusnahme> ausnahmen = new List<AbrechnungsAusnahme>();
            List<string> gesperrt = new List<string>();
            List<ZaehlerBeitrag> beitraege = new List<ZaehlerBeitrag>();

            // On an empty or null counter list the method returns before SetSteuersatz, so the tax
            // rate of the target invoice is left unchanged.
            if (zaehler == null || zaehler.Count == 0)
                return new AbrechnungsErgebnis(ziel, ausnahmen, gesperrt, beitraege);

            List<Preisposition> positionenListe = positionen ?? new List<Preisposition>();
            // This sorted copy only drives the output order in step 3; ties on Reihenfolge are
            // broken by Id so numbering is deterministic.
            List<Preisposition> positionenSortiert = positionenListe
                .OrderBy(p => p.Reihenfolge)
                .ThenBy(p => p.Id)
                .ToList();
            Dictionary<long, PreispositionPreis> preise = preiseNachPosition ?? new Dictionary<long, PreispositionPreis>();
            // If two positions share an Id, the later one in the list wins this lookup.
            Dictionary<long, Preisposition> positionNachId = new Dictionary<long, Preisposition>();
            foreach (Preisposition position in positionenListe)
                positionNachId[position.Id] = position;

            List<ThemaPositionZuordnung> konfig = konfiguration ?? new List<ThemaPositionZuordnung>();
            // A topic may have several configuration rows, so one counter row can feed several
            // positions or both quantity fields.
            Dictionary<long, List<ThemaPositionZuordnung>> zuordnungenNachThema = konfig
                .GroupBy(x => x.ZaehlerThemenId)
                .ToDictionary(g => g.Key, g => g.ToList());

            // Customer numbers that parse as numbers sort numerically ("9" before "10");
            // non-numeric or null keys parse as double.MaxValue and land at the end.
            List<IGrouping<string, ZaehlerDatenReturn>> kunden = zaehler
                .GroupBy(x => x.KundenNummer)
                .OrderBy(x => double.TryParse(x.Key, out double n) ? n : double.MaxValue)
                .ToList();

            // First part of the line number; it is only incremented for clients that were actually
            // billed, because blocked clients leave the loop earlier.
            int mandantenIndex = 1;
            foreach (IGrouping<string, ZaehlerDatenReturn> kunde in kunden)
            {
                string kundennummer = kunde.Key ?? string.Empty;
                // The display name is taken from the first row of the group only.
                string name = kunde.First().Kurzbezeichnung ?? string.Empty;

                // Schritt 1: aus allen Zaehlzeilen des Mandanten die Mengen je Position aufsummieren.
                // Ueber Mandanten hinweg wurde absichtlich nicht summiert — Staffeln wirken je Kunde einzeln.
                Dictionary<long, decimal> mengenProPosition = new Dictionary<long, decimal>();
                // Collected per client and appended to the overall list whether or not the client
                // ends up blocked.
                List<AbrechnungsAusnahme> kundenAusnahmen = new List<AbrechnungsAusnahme>();
                bool mandantGesperrt = false;
                List<ZaehlerBeitrag> beitraegeDerZeilen = new List<ZaehlerBeitrag>();

                foreach (ZaehlerDatenReturn zeile in kunde)
                {
                    // A topic without any configuration row blocks the client; the reported amount
                    // is imports plus receipts of that row.
                    if (!zuordnungenNachThema.TryGetValue(zeile.ZaehlerThemenId, out List<ThemaPositionZuordnung> zuordnungen))
                    {
                        // Thema ohne Konfiguration: nicht raten, nicht verlieren — sperren und melden.
                        mandantGesperrt = true;
                        kundenAusnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.ThemaNichtKonfiguriert, kundennummer, name,
                            zeile.AnzahlImporte + zeile.AnzahlBelege, true,
                            $"Zählerthema {zeile.ZaehlerThemenId} ist nicht konfiguriert. Die Abrechnung dieses Mandanten ist gesperrt, bis das Thema gepflegt ist.",
                            zeile.ZaehlerThemenId));
                        continue;
                    }

                    bool importeGebucht = false;
                    bool belegeGebucht = false;
                    foreach (ThemaPositionZuordnung zuordnung in zuordnungen)
                    {
                        // The quantity is read before the relevance check so that the not-relevant
                        // exception carries the amount; with Mengenfeld.Keine it is 0.
                        decimal menge = MengeAus(zeile, zuordnung.Mengenfeld);
                        if (!zuordnung.Abrechnungsrelevant)
                        {
                            kundenAusnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.NichtAbrechnungsrelevant, kundennummer, name,
                                menge, false,
                                string.IsNullOrWhiteSpace(zuordnung.Bemerkung)
                                    ? $"Zählerthema {zeile.ZaehlerThemenId} ist bewusst nicht abrechnungsrelevant."
                                    : zuordnung.Bemerkung,
                                zeile.ZaehlerThemenId));
                            continue;
                        }

                        // Blocks on a missing position id, an id not found among the positions, or
                        // a relevant row without a quantity field.
                        if (!zuordnung.PreispositionId.HasValue
                            || !positionNachId.ContainsKey(zuordnung.PreispositionId.Value)
                            || zuordnung.Mengenfeld == Mengenfeld.Keine)
                        {
                            // Als abrechnungsrelevant markiert, aber ohne verwertbare Position/Mengenfeld.
                            mandantGesperrt = true;
                            kundenAusnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.PositionNichtKonfiguriert, kundennummer, name,
                                zeile.AnzahlImporte + zeile.AnzahlBelege, true,
                                $"Zählerthema {zeile.ZaehlerThemenId} ist als abrechnungsrelevant markiert, aber ohne (gültige) Preisposition oder Mengenfeld gepflegt.",
                                zeile.ZaehlerThemenId));
                            continue;
                        }

                        long positionId = zuordnung.PreispositionId.Value;
                        // Quantities of all rows and topics that point to the same position add
                        // up; e.g. 300 and 200 from two topics give 500 for that position.
                        if (!mengenProPosition.ContainsKey(positionId))
                            mengenProPosition[positionId] = 0m;
                        mengenProPosition[positionId] = mengenProPosition[positionId] + menge;

                        // These flags record which counter fields some position actually consumed;
                        // they feed the contribution and the leftover check below.
                        if (zuordnung.Mengenfeld == Mengenfeld.AnzahlImporte) importeGebucht = true;
                        else if (zuordnung.Mengenfeld == Mengenfeld.AnzahlBelege) belegeGebucht = true;
                    }

                    // Anteil am Mandanten je Quelle fuer den Buchungsnachweis.
                    if (importeGebucht || belegeGebucht)
                    {
                        // The contribution carries only the booked fields, the other one as 0; it
                        // reaches the result only if the client is not blocked.
                        beitraegeDerZeilen.Add(new ZaehlerBeitrag(
                            zeile.Id, zeile.ZaehlerThemenId, kundennummer,
                            importeGebucht ? zeile.AnzahlImporte : 0,
                            belegeGebucht ? zeile.AnzahlBelege : 0));

                        // Themen mit feldgenauem Mengenfeld bilden die Zaehlerfelder genau ab. Liegt neben dem
                        // gebuchten Feld noch ein zweites Feld mit Werten vor, wird dieser Rest nicht stillschweigend
                        // verworfen, sondern ausgewiesen — Thema, Mandantennummer, Betrag.
                        if (!importeGebucht && zeile.AnzahlImporte > 0)
                        {
                            // This leftover check only runs when at least one field was booked, so
                            // a row whose configurations were all non-relevant produces no
                            // leftover exception.
                            kundenAusnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.ZaehlwertUnberuecksichtigt, kundennummer, name,
                                zeile.AnzahlImporte, false,
                                $"Zählerthema {zeile.ZaehlerThemenId} bildet das Feld AnzahlImporte nicht ab, der Zähler trägt dort aber {zeile.AnzahlImporte}. Diese Menge wird von keiner Position aufgegriffen.",
                                zeile.ZaehlerThemenId));
                        }
                        if (!belegeGebucht && zeile.AnzahlBelege > 0)
                        {
                            kundenAusnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.ZaehlwertUnberuecksichtigt, kundennummer, name,
                                zeile.AnzahlBelege, false,
                                $"Zählerthema {zeile.ZaehlerThemenId} bildet das Feld AnzahlBelege nicht ab, der Zähler trägt dort aber {zeile.AnzahlBelege}. Diese Menge wird von keiner Position aufgegriffen.",
                                zeile.ZaehlerThemenId));
                        }
                    }
                }

                // Schritt 2: fuer jede mengenbehaftete Position die Preisregeln bestimmen.
                Dictionary<long, List<IPreisRegel>> regelnProPosition = new Dictionary<long, List<IPreisRegel>>();
                foreach (KeyValuePair<long, decimal> eintrag in mengenProPosition)
                {
                    // Positions whose total is zero or negative get no rule and therefore no
                    // invoice line.
                    if (eintrag.Value <= 0m) continue;
                    Preisposition position = positionNachId[eintrag.Key];
                    // RegelnAus writes its own exceptions into kundenAusnahmen; a null result
                    // means a rule is missing and blocks the client.
                    List<IPreisRegel> regeln = RegelnAus(position, preise, eintrag.Value, kundennummer, name, kundenAusnahmen);
                    if (regeln == null)
                    {
                        mandantGesperrt = true;
                        continue;
                    }
                    regelnProPosition[eintrag.Key] = regeln;
                }

                // Nach einer Sperre werden die Positionen, die fuer sich abrechenbar gewesen waeren, nicht
                // stillschweigend uebergangen, sondern je Position einmal ausgewiesen.
                if (mandantGesperrt)
                {
                    // Only positions that did get rules are listed here; positions whose rule was
                    // missing already carry their own RegelFehlt exception.
                    foreach (KeyValuePair<long, decimal> eintrag in mengenProPosition)
                    {
                        if (eintrag.Value <= 0m) continue;
                        if (!regelnProPosition.ContainsKey(eintrag.Key)) continue;
                        Preisposition position = positionNachId[eintrag.Key];
                        kundenAusnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.MandantGesperrt, kundennummer, name,
                            eintrag.Value, false,
                            $"Position '{position.Name}' wäre abrechenbar gewesen, wurde aber nicht abgerechnet, weil dieser Mandant aus einem anderen Grund blockiert ist.",
                            zielposition: ZielpositionAus(position)));
                    }
                }

                ausnahmen.AddRange(kundenAusnahmen);
                if (mandantGesperrt)
                {
                    // A blocked client gets no invoice lines and its contributions are dropped,
                    // but its exceptions were already kept above.
                    gesperrt.Add(kundennummer);
                    continue;
                }
                beitraege.AddRange(beitraegeDerZeilen);

                // Schritt 3: die Regelergebnisse je Preisposition in Rechnungspositionen mit ueberschreibbaren
                // Betraegen (Nettopreis) umsetzen. Die Reihenfolge folgt der Reihenfolge der Preispositionen, dann ihrer Id.
                int positionsIndex = 1;
                // Walking the sorted positions, not the dictionary, fixes the line order;
                // positions without rules for this client are skipped.
                foreach (Preisposition position in positionenSortiert)
                {
                    if (!regelnProPosition.TryGetValue(position.Id, out List<IPreisRegel> regeln)) continue;
                    decimal menge = mengenProPosition[position.Id];
                    foreach (IPreisRegel regel in regeln)
                    {
                        // A rule may return null, e.g. when it has nothing to charge; such a
                        // result consumes no line number.
                        PreisRegelErgebnis ergebnis = regel.Berechne(menge);
                        if (ergebnis == null) continue;
                        Rechnungsposition rechnungsposition = ergebnis.AlsRechnungsposition();
                        // Each line name is prefixed with client name and number, followed by the
                        // rule's own line text on a new line.
                        rechnungsposition.Name = "Mandant: " + name + " (" + kundennummer + ")" + Environment.NewLine + rechnungsposition.Name;
                        // E.g. the third line of the second billed client becomes "2.3".
                        rechnungsposition.Position = string.Format("{0}.{1}", mandantenIndex, positionsIndex++);
                        ziel.Rechnungspositionen.Add(rechnungsposition);
                    }
                }
                mandantenIndex++;
            }

            // A fixed rate of 0.19 is set once, after all clients have been processed.
            ziel.SetSteuersatz(0.19m);
            return new AbrechnungsErgebnis(ziel, ausnahmen, gesperrt, beitraege);
        }

        /// <summary>
        /// Mengenfeld.Keine and any other unlisted value yield 0.
        /// </summary>
        private static decimal MengeAus(ZaehlerDatenReturn zeile, Mengenfeld feld)
        {
            switch (feld)
            {
                case Mengenfeld.AnzahlImporte:
                    return zeile.AnzahlImporte;
                case Mengenfeld.AnzahlBelege:
                    return zeile.AnzahlBelege;
                default:
                    return 0m;
            }
        }

        /// <summary>
        /// Ermittelt die Preisregeln einer Position. Gibt null zurueck, wenn eine Regel fehlt — in diesem Fall
        /// ist der Mandant fuer diesen Lauf gesperrt (es wird bewusst keine 0-Euro-Position erzeugt).
        /// </summary>
        private static List<IPreisRegel> RegelnAus(
            Preisposition position,
            Dictionary<long, PreispositionPreis> preise,
            decimal menge,
            string kundennummer,
            string name,
            List<AbrechnungsAusnahme> ausnahmen)
        {
            // A missing entry or a null price for the position counts as a missing rule.
            if (!preise.TryGetValue(position.Id, out PreispositionPreis preis) || preis == null)
            {
                ausnahmen.Add(FehlendeRegel(position, "Preis", menge, kundennummer, name));
                return null;
            }

            switch (position.RegelTyp)
            {
                case PreisRegelTyp.Staffel:
                    return StaffelRegeln(position, preis, menge, kundennummer, name, ausnahmen);

                case PreisRegelTyp.Stueckpreis:
                    // A zero or negative unit price is treated as not maintained, so no 0-euro
                    // line can come out of it.
                    if (!preis.Einzelpreis.HasValue || preis.Einzelpreis.Value <= 0m)
                    {
                        ausnahmen.Add(FehlendeRegel(position, "Einzelpreis", menge, kundennummer, name));
                        return null;
                    }
                    return new List<IPreisRegel> { new UnitPriceRegel(preis.Einzelpreis.Value, position.Name) };

                // A flat charge uses the same Einzelpreis field and the same positivity rule as
                // the unit price.
                case PreisRegelTyp.Pauschale:
                    if (!preis.Einzelpreis.HasValue || preis.Einzelpreis.Value <= 0m)
                    {
                        ausnahmen.Add(FehlendeRegel(position, "Einzelpreis", menge, kundennummer, name));
                        return null;
                    }
                    return new List<IPreisRegel> { new PauschalRegel(preis.Einzelpreis.Value, position.Name) };

                default:
                    // Any rule type not handled above blocks the client.
                    ausnahmen.Add(FehlendeRegel(position, "Regeltyp", menge, kundennummer, name));
                    return null;
            }
        }

        private static List<IPreisRegel> StaffelRegeln(
            Preisposition position,
            PreispositionPreis preis,
            decimal menge,
            string kundennummer,
            string name,
            List<AbrechnungsAusnahme> ausnahmen)
        {
            // Without tier rows no tier rule can be built, so the client is blocked.
            if (preis.Staffelzeilen == null || preis.Staffelzeilen.Count == 0)
            {
                ausnahmen.Add(FehlendeRegel(position, "Staffel", menge, kundennummer, name));
                return null;
            }

            // The position name is passed twice to the tier rule.
            PackageTierRegel staffel = new PackageTierRegel(preis.Staffelzeilen, position.Name, position.Name);
            List<IPreisRegel> regeln = new List<IPreisRegel> { staffel };

            // The overhang model only counts as configured when a step size of at least 1 is set.
            if (preis.UeberhangSchrittgroesse.HasValue && preis.UeberhangSchrittgroesse.Value >= 1)
            {
                // A step size without a price only blocks when the quantity really exceeds the
                // largest tier; otherwise the tier rule alone is returned.
                if (!preis.UeberhangPreis.HasValue)
                {
                    // Schrittgroesse ohne Preis ist eine unvollstaendige Pflege — der Ueberhang waere dann
                    // stillschweigend unberechnet. Lieber sperren als verlieren.
                    if (menge > staffel.GroessteStaffelmenge)
                    {
                        ausnahmen.Add(FehlendeRegel(position, "Überhang-Preis", menge, kundennummer, name));
                        return null;
                    }
                }
                else
                {
                    // The surcharge rule starts above the largest tier quantity and charges per
                    // step of the given size; its name is prefixed with "Weitere ".
                    regeln.Add(new BlockSurchargeRegel(staffel.GroessteStaffelmenge, preis.UeberhangSchrittgroesse.Value,
                        preis.UeberhangPreis.Value, "Weitere " + position.Name));
                }
            }
            else if (menge > staffel.GroessteStaffelmenge)
            {
                // Without an overhang model the excess is reported but does not block: with a
                // largest tier of 1000 and a quantity of 1250, 250 are reported and the tiers are
                // still billed.
                ausnahmen.Add(new AbrechnungsAusnahme(AusnahmeGrund.UeberhangNichtModelliert, kundennummer, name,
                    menge - staffel.GroessteStaffelmenge, false,
                    $"Die Menge übersteigt die größte Staffelzeile ({staffel.GroessteStaffelmenge:N0}), es ist aber kein Überhangmodell hinterlegt. Der Überhang bleibt unberechnet.",
                    zielposition: ZielpositionAus(position)));
            }

            return regeln;
        }

        private static AbrechnungsAusnahme FehlendeRegel(Preisposition position, string was, decimal menge, string kundennummer, string name)
        {
            // Every missing-rule exception is created with the blocking flag set to true.
            return new AbrechnungsAusnahme(AusnahmeGrund.RegelFehlt, kundennummer, name, menge, true,
                $"Für die Position '{position.Name}' ist keine Preisregel hinterlegt ({was} fehlt). Die Abrechnung dieses Mandanten ist gesperrt — es wird bewusst keine 0-Euro-Position erzeugt.",
                zielposition: ZielpositionAus(position));
        }

        private static Zielposition? ZielpositionAus(Preisposition position)
        {
            // The keys are matched exactly and case-sensitively; any other key leaves the
            // exception without a target position.
            switch (position.Schluessel)
            {
                case "staffel": return Zielposition.Staffel;
                case "importe": return Zielposition.Importe;
                case "belege": return Zielposition.Belege;
                case "lohn": return Zielposition.Lohn;
                default: return null;
            }
        }
    }
}
