/*
 * Reads an Amazon transaction export row by row and turns each row into one or two Addison booking
 * records, whose DATEV batch lines and document dates are appended to the shared Daten lists. The
 * constructor runs this read first and then InnerDatevDatenErstellen. The trimmed, lower-cased
 * text in column 2 picks the booking case, and each case lists the same transaction type in
 * several languages. Accounts come from _kontenErmittler, looked up by property name and the row's
 * date. An unknown type is logged as critical and ends the read with an exception.
 */
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Datev;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralvitix.LogikCS.Konverter
{
    /// <summary>
    /// _parser, _kontenErmittler, Daten and InnerLog are inherited from DatevBase, and the
    /// constructor hands the parser settings to it.
    /// </summary>
    public class AmazonTransaktionBE : DatevBase, IReaderBase
    {
        public AmazonTransaktionBE(Ralvitix.DataCS.ZALLABEX_GLOBAL_API.vFirmenZuParser parser)
        : base(parser)
        {
            // The file is read during construction, before InnerDatevDatenErstellen runs, so a
            // parse error or unknown type keeps the object from being created at all.
            InnerReadFromFile();
            InnerDatevDatenErstellen();
        }

        public void InnerReadFromFile()
        {
            // Holds only the current row's records; it is emptied after they are copied into
            // Daten.
            var addisonSaetze = new List<AddisonBuchungssatz>();
            var satz = new AddisonBuchungssatz();
            var zweiterSatz = new AddisonBuchungssatz();

            // The reader returned for _parser is not read directly; TextFieldParser reads its
            // underlying stream and decodes it with the parser's configured encoding.
            var sr = ToolsAllgemein.CleanDateiInhalt(_parser);

            using (TextFieldParser tfp = new TextFieldParser(sr.BaseStream, _parser.Encoding))
            {
                tfp.TextFieldType = FieldType.Delimited;
                // Fields are split on the configured separator; TextFieldParser also honours
                // quoted fields by default, so a separator inside quotes does not split a field.
                tfp.Delimiters = new string[] { _parser.ParserTrenner };

                while (!tfp.EndOfData)
                {
                    // The branches below read fixed column positions up to index 26, so a shorter
                    // row throws IndexOutOfRangeException and ends the read.
                    string[] currentRow = tfp.ReadFields();
                    // This parsed date from column 0 is the key date for every account lookup in
                    // the row; the posting and document dates are parsed again from the same
                    // column and written as dd.MM.yyyy.
                    DateTime valutaDatum = DatumsTools.TryParse(currentRow[0], "de");
                    // Fresh records for every row keep values from the previous row from leaking
                    // into this one.
                    satz = new AddisonBuchungssatz();
                    zweiterSatz = new AddisonBuchungssatz();

                    // Case labels only match in lower case, because the type text is trimmed and
                    // lower-cased before the comparison.
                    switch (currentRow[2].Trim().ToLower())
                    {
                        #region Buchungsvorfall

                        case "refund":
                        case "erstattung":
                        case "remboursement":
                        case "rimborso":
                        case "terugbetaling":
                        case "återbetalning":
                        case "erstattung durch rückbuchung":
                        case "zwrot kosztów":
                        case "reembolso":
                        case "a-bis-z-garantieantrag":
                        case "order":
                        case "bestellung":
                        case "commande":
                        case "ordine":
                        case "bestelling":
                        case "zamówienie":
                        case "pedido":
                        case "sipariş":

                            // Orders and refunds give two records against the fee account: satz
                            // sums columns 22 to 25 and is labelled as fees, while zweiterSatz
                            // sums columns 13, 15, 18 and 19 and carries the description from
                            // column 5.
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[3];
                            // Every dot becomes a comma before decimal.Parse, which uses the
                            // current culture, so this expects a comma as decimal separator. For
                            // example, the cells "-1.50", "0", "0" and "-0.30" give -1.5 + 0 + 0 -
                            // 0.3 = -1.80. An empty or non-numeric cell throws FormatException.
                            satz.Betrag = decimal.Parse(currentRow[22].Replace(@".", ",")) + decimal.Parse(currentRow[23].Replace(@".", ",")) + decimal.Parse(currentRow[24].Replace(@".", ",")) + decimal.Parse(currentRow[25].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = "Gebühren BestellNR: " + currentRow[3] + " Typ: " + currentRow[2];


                            zweiterSatz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            zweiterSatz.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", valutaDatum).ToString();
                            zweiterSatz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            zweiterSatz.Beleg1 = currentRow[3];
                            // The second amount comes from a different set of columns and is kept
                            // only if this sum is not zero, as checked after the switch.
                            zweiterSatz.Betrag = decimal.Parse(currentRow[13].Replace(@".", ",")) + decimal.Parse(currentRow[15].Replace(@".", ",")) + decimal.Parse(currentRow[18].Replace(@".", ",")) + decimal.Parse(currentRow[19].Replace(@".", ","));
                            zweiterSatz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            zweiterSatz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            zweiterSatz.Buchungstext = "BestellNR: " + currentRow[3] + " Typ: " + currentRow[2] + "  Beschreibung: " + currentRow[5];
                            break;

                        case "transfer":
                        case "übertrag":
                        case "transfert":
                        case "trasferimento":
                        case "TERUGBETALING":
                        case "przelew":
                        case "överföring":
                        case "transferir":
                        case "overboeking":
                        case "verbindlichkeit":
                        case "transférer":
                        case "saldo negativo":
                        case "solde négatif":
                        case "saldo descubierto":

                            // Transfers and negative-balance rows book the amount in column 26
                            // against the transit account, with column 1 as the document number.
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Geldtransit", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[1];
                            satz.Betrag = decimal.Parse(currentRow[26].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = currentRow[1] + " Typ: " + currentRow[2];
                            break;

                        case "fba inventory fee":
                        case "versand durch amazon lagergebühr":
                        case "tarifas de inventario de logística de amazon":
                        case "frais de stock expédié par amazon":
                        case "costo di stoccaggio logistica di amazon":
                        case "fba — opłata za zapasy":
                        case "frais de transaction expédié par amazon":

                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            // Storage fee rows use a fixed text as document number instead of a
                            // column value.
                            satz.Beleg1 = "Lager Transport";
                            satz.Betrag = decimal.Parse(currentRow[26].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = "Gebühren Lager Transport " + "  Beschreibung: " + currentRow[5] + " Typ: " + currentRow[2];


                            break;

                        case "servicegebühr":
                        case "commissione di servizio":
                        case "frais de service":
                        case "tarifa de prestación de servicio":

                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[1];
                            // Service fees and the fulfilment transaction fee below both book
                            // column 26 to the fee account, with column 1 shown as settlement
                            // number in the text.
                            satz.Betrag = decimal.Parse(currentRow[26].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = "Servicegebühr Abrechnungsnummer: " + currentRow[1] + " Typ: " + currentRow[2];


                            break;
                        case "transaktionsgebühren für versand durch amazon":
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[1];
                            satz.Betrag = decimal.Parse(currentRow[26].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = "Transaktionsgebühren für Versand durch Amazon Abrechnungsnummer: " + currentRow[1] + " Typ: " + currentRow[2];
                            break;

                        case "anpassung":
                        case "ajuste":
                        case "modifica":
                        case "ajustement":
                        case "justering":
                        case "aanpassing":
                        case "korekta":
                            // Adjustments book against the damages account. This branch sets no
                            // HabenUnterKonto, and it fills Beleg2 with column 3 next to column 1
                            // in Beleg1.
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Schadenersatz", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[1];
                            satz.Beleg2 = currentRow[3];
                            satz.Betrag = decimal.Parse(currentRow[26].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = "Aufräumen! " + "BestellNR: " + currentRow[3] + " Typ: " + currentRow[2] + " Beschreibung: " + currentRow[5];

                            break;

                        case "gebührenerstattung":

                            // Fee refunds also leave HabenUnterKonto unset and take the document
                            // number from column 3.
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Gebühren", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[3];
                            satz.Betrag = decimal.Parse(currentRow[26].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = "Typ: " + currentRow[2] + " Beschreibung: " + currentRow[5] + " Bestellnummer: " + currentRow[3];

                            break;

                        case "versanddienstleistungen":
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            // Shipping services book column 26 against the shipping transit
                            // account.
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Versandtransit", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[3];
                            satz.Betrag = decimal.Parse(currentRow[26].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = "Versanddienstleistung BestellNR: " + currentRow[3] + " Typ: " + currentRow[2];
                            break;

                        case "gebühren für kundenrücksendungen mit versand durch amazon":
                        case "frais de retour client fba":
                        case "tariffa di reso cliente di logistica di amazon":
                        case "gebühren von amazon":
                        case "frais de retour client expédié par amazon":
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Versandtransit", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[3];
                            // Return fees take their amount from column 23 rather than column 26,
                            // and use only the description in column 5 as text.
                            satz.Betrag = decimal.Parse(currentRow[23].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = currentRow[5];

                            break;


                        // A type column that is empty or only whitespace lands here after Trim. It
                        // books column 23 between the accounts looked up as "9998" and
                        // "Amazondebitor".
                        case "":
                            satz.SollKonto = _kontenErmittler.GetKontoByProperty("9998", valutaDatum).ToString();
                            satz.HabenKonto = _kontenErmittler.GetKontoByProperty("Amazondebitor", valutaDatum).ToString();
                            satz.HabenUnterKonto = _kontenErmittler.GetKontoByProperty("Amazonbank", valutaDatum).ToString();
                            satz.Beleg1 = currentRow[3];
                            satz.Betrag = decimal.Parse(currentRow[23].Replace(@".", ","));
                            satz.BuchungsDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.BelegDatum = DatumsTools.TryParse(currentRow[0], "de").ToString("dd.MM.yyyy");
                            satz.Buchungstext = currentRow[5];
                            break;
                        default:
                            // The message puts column 3 of the failing row where the type
                            // placeholder sits.
                            string msg = string.Format("Der Sachverhalt {0} in {1} wurde nicht programmiert. Bei {2}, Datei {3}",
                                currentRow[3].Trim(),
                                _parser.AktuelleDatei,
                                _parser.FirmenKundenKurzbezeichnung,
                                _parser.AktuelleDatei);

                            // Rows handled before this one stay in Daten, because each row is
                            // copied there straight after its switch.
                            InnerLog(msg, FehlerArten.Kritisch);
                            throw new CsvToAddisonParserException(msg);
                            #endregion
                    };

                    addisonSaetze.Add(satz);
                    // satz is added for every handled row, and zweiterSatz only with a nonzero
                    // amount. For example, an order whose columns 13, 15, 18 and 19 sum to 0
                    // yields satz alone.
                    if (zweiterSatz.Betrag != 0) addisonSaetze.Add(zweiterSatz);

                    if (addisonSaetze.Count > 0)
                    {
                        // Both lists are appended in the same record order, so each DATEV line
                        // sits at the same position as the date parsed back from its BelegDatum
                        // string.
                        Daten.Buchungsstapel.AddRange(addisonSaetze.Select(p => p.DatevBuchungsstapel).ToArray());
                        Daten.DatumsListe.AddRange(addisonSaetze.Select(p => DatumsTools.TryParse(p.BelegDatum, "de")).ToArray());
                    }

                    // Emptied so the next row's records are not added again together with this
                    // row's.
                    addisonSaetze.Clear();
                }
            }

        }
    }
}
