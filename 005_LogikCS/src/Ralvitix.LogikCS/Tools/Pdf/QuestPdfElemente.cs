using Ralvitix.ModelsCS.GlobalRalvitixApi;
using QuestPDF.Fluent;
using QuestPDF.Helpers;
using QuestPDF.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace Ralvitix.LogikCS.Tools.Pdf
{
    public static class QuestPdfElemente
    {


        public static void BriefkopfDin5008(this IContainer container,string adresse,string zusatzzone,List<Tuple<string, string>> informationsblock, string ueberschriftInformationsblock = "")
        {

            container.ShowOnce().Row(row =>
            {
                row.Spacing(25 * 0.36f, Unit.Millimetre);

                row.ConstantItem(80, Unit.Millimetre).Table(table =>
                {
                    table.ColumnsDefinition(columns =>
                    {
                        columns.RelativeColumn();
                    });

                    table.Cell().Height(17.7f, Unit.Millimetre).AlignBottom().Text(zusatzzone).Underline().FontSize(6); //man kann mit AlignBottom() und Height() ausloten wo der Text startet , aber mindestens is der Text in der obersten Zeile
                    table.Cell().Height(27.3f, Unit.Millimetre).Text(adresse).FontSize(9);

                });

                row.ConstantItem(75, Unit.Millimetre).MinHeight(40, Unit.Millimetre)
                    .PaddingTop(5, Unit.Millimetre).DefaultTextStyle(TextStyle.Default.FontSize(8)).AlignBottom()
                    .Column(c =>
                    {
                        if (!string.IsNullOrEmpty(ueberschriftInformationsblock))
                        {  
                           c.Item().PaddingBottom(2, Unit.Millimetre).Text(ueberschriftInformationsblock).Bold().FontSize(12);
                        }
                       
                        c.Item().Table(table =>
                        {
                            table.ColumnsDefinition(columns =>
                            {
                                columns.RelativeColumn();
                                columns.RelativeColumn();
                            });

                            foreach(var tuple in informationsblock)
                            {
                                   table.Cell().AlignLeft().Text(tuple.Item1 + ":").Bold();
                                   table.Cell().AlignLeft().Text(tuple.Item2);
                            }
                          
                        });
                            

                        
                    });
                    
            });

        }


        public static void Briefueberschrift(this IContainer container, string text)
        {
            container.PaddingVertical(5, Unit.Millimetre).Text(text).FontSize(11).Bold();
        }
        

        public static void Rechnungsaufstellung(this IContainer container, Ralvitix.ModelsCS.GlobalRalvitixApi.Rechnung rechnung, bool showPos = true,bool showMengen = true)
        {

            //Ein Rechnung hat die Eigenschaft unteranderem Rechnungspositionen. 
            //Diese Rechnungspositionen muss wir im folgenden darstellen. Wir nutzen dazu
            //Zeilen einer Tabelle. Alle Zeilen müssen also die gleiche Struktur haben.
            //Ist bei keiner Rechnungsposition eine Position gefüllt, so nummerieren wir die Positionen fortlaufend.

          
            TextStyle ts = TextStyle.Default.FontSize(9);
            if (showPos && rechnung.Rechnungspositionen.All(x => string.IsNullOrWhiteSpace(x.Position))) 
            {
                int position = 1;
                rechnung.Rechnungspositionen.ForEach(x => { x.Position = position.ToString(); position++; });
                
            }


            container.DefaultTextStyle(ts).Column(columns =>
            {

                columns.Spacing(2, Unit.Millimetre);          

                // Tabelle, welche die eigentliche Rechnung erstellt. container.Item().Table(positionenaufstellung => ist der Haupteinstiegspunkt.

                columns.Item().Table(positionenaufstellung =>
                {


                    // Spalten sind der QuestPdf library hier als Raster zu verstehen. Auf diese können sich dann
                    // imho die Header (die Tabellenüberschrift) , der Positionsblock (der Tabelle) sowie die Gesamtaufstellung beziehen.
                    positionenaufstellung.ColumnsDefinition(columns =>
                    {

                        //Das Ziel dieser Tabelle muss es sein, dass die Spaltenbreiten im Header
                        //und den eigentlichen Zeilen die gleichen Spaltenbreiten haben. QuestPdf hilft hierbei mit einer Soft Relative column system, ich ziehe es aber vor
                        //fixe Spaltenbreiten zu setzen. QuestPdf sollte daher im Stande sein mir auch über die einzelnen Rechnungspositionen hinweg die Spalten zu errechnen.
                        //Dieses scheint nur leider für die multiline Mode des Beschreibungstextes nicht zu funktionieren ,aber das wird man sehen. Da die Spaltenbreiten immer gleich bleiben sollen müssen wir also auf eine feste Breite gehen.
                        //Da das Attribut ShowEntire() des Rechnungsposition Anzeigeelementes leider nicht die Seitenüberlauf prüfung deaktiviert, gehen wir hier wann immer möglich auf fixe Spaltenbreiten.
                        //Was sind aber den nun die optimalen Spaltenbreiten? Hier wurde empirisch für A4 ermittelt , dass die Summe der aller Spalten nicht größer als ca. 15 cm sein sollte 
                        //und dass die Beschreibungsspalte , wenn möglich auf relative Breite gesetzt sein sollte, so dass die Gesamtbreite nicht überschritten wird.

                        // Es wäre auch möglich die Spaltenbreite BEVOR das Table element erstellt wird, zu errechnen. Vielleicht wird das bemerkenswert wenn man gemischte Sprachen in der DB landen hat.
                        // Auf jeden fall ist die Textbreite abhängig von der Schriftgröße.


                        //Position
                        //Menge
                        // Beschreibung - behalten wir uns auf relative zu setzen
                        // Einzelpreis
                        // Gesamtbetrag


                        if(showPos) { columns.ConstantColumn(1.2f, Unit.Centimetre); }
                        if (showMengen) { columns.ConstantColumn(1.5f, Unit.Centimetre); }
                        columns.RelativeColumn();

                        if (showMengen) { columns.ConstantColumn(2.5f, Unit.Centimetre); } 
                        columns.ConstantColumn(2.5f, Unit.Centimetre);
                        columns.ConstantColumn(2.5f, Unit.Centimetre);
                        columns.ConstantColumn(2.5f, Unit.Centimetre);
                        
                 




                    });

                    // Der Tabellenheader (die Tabellenüberschrift) sollte auf jeder Seite der Rechnung erscheinen auf welche positionen der Tabelle geschrieben werden.
                    // das scheint von QuestPdf aber auch als gegeben genommen zu werden.
                    // Wir geben ein SemiBold TextStyle vor, welches dann in jeder Zelle der Tabellenheaderreihe angewendet wird.
                    positionenaufstellung.Header(header =>
                    {

                        var tsSemiBold = TextStyle.Default.SemiBold();

                        if (showPos) { header.Cell().Element(CellStyling).Text("Pos").Style(tsSemiBold); }
                        if(showMengen) { header.Cell().Element(CellStyling).Text("Menge").Style(tsSemiBold); }
                        header.Cell().Element(CellStyling).Text("Bezeichnung").Style(tsSemiBold);

                        if(showMengen) { header.Cell().Element(CellStyling).Text("Einzelpreis (" + rechnung.Waehrung + ")").Style(tsSemiBold).AlignRight(); }
                        string nettoSpaltenTitel =  showMengen ? "Gesamtpreis (" + rechnung.Waehrung + ")" : "Netto ("+ rechnung.Waehrung + ")";
                        header.Cell().Element(CellStyling).Text(nettoSpaltenTitel).Style(tsSemiBold).AlignRight();
                        header.Cell().Element(CellStyling).Text(rechnung.SteuerBezeichnung + " (" + rechnung.Waehrung + ")").Style(tsSemiBold).AlignRight();
                        header.Cell().Element(CellStyling).Text("Brutto (" + rechnung.Waehrung + ")").Style(tsSemiBold).AlignRight();

                        //wir ziehen im folgenden die äußeste header Linie
                        header.Cell().ColumnSpan(GetSpaltenAnzahl()).Border(1);
                    });



                    //foreach beginnt ----------------------------------------------



                    foreach (var rechnungsPosition in rechnung.Rechnungspositionen)
                    {
                        if (showPos)
                        {
                            positionenaufstellung.Cell().Element(CellStyling).Text(rechnungsPosition.Position);
                        }

                        if(showMengen)
                        {
                            positionenaufstellung.Cell().Element(CellStyling).Text(Anzahl(rechnungsPosition.Anzahl));
                        }

                        positionenaufstellung.Cell().ShowEntire().Element(CellStyling).Text(text =>
                        {
                            text.Span(rechnungsPosition.Name);

                            if (!string.IsNullOrWhiteSpace(rechnungsPosition.Beschreibung))
                            {
                                text.Span(Environment.NewLine); // Zeilenumbruch
                                text.Span(rechnungsPosition.Beschreibung).FontColor(Colors.Grey.Darken3).FontSize(7);
                            }
                        });

                        if (showMengen)
                        {
                            positionenaufstellung.Cell().Element(CellStyling).AlignRight().Text(Einzelpreis(rechnungsPosition.Nettopreis));
                        }

                        positionenaufstellung.Cell().Element(CellStyling).AlignRight().Text(Geldbetrag(rechnungsPosition.GesamtNettobetrag));


                        positionenaufstellung.Cell().ShowEntire().Element(CellStyling).AlignRight().Text(text => // um den Mwst anteil kleiner zu setzen
                        {
                            text.Span(Geldbetrag(rechnungsPosition.Steuerbetrag));
                            text.Span(Environment.NewLine); // Zeilenumbruch
                            text.Span(string.Format("{0:#0 %}", rechnungsPosition.Steuersatz)).FontColor(Colors.Grey.Darken3).FontSize(7);
                        });

                        positionenaufstellung.Cell().Element(CellStyling).AlignRight().Text(Geldbetrag(rechnungsPosition.Bruttobetrag));



                        // nach jeder Zeile ziehen wir eine graue Trennlinie
                        positionenaufstellung.Cell().ColumnSpan(GetSpaltenAnzahl()).Border(0.5f).BorderColor(Colors.Grey.Medium);

                    }

                    // foreach endet ----------------------------------------------



                    positionenaufstellung.Cell().ColumnSpan(GetSpaltenAnzahl()).Border(0.75f);

                    
                });

                columns.Item().PreventPageBreak().Table(gesamtaufstellung =>
                {

                    gesamtaufstellung.ColumnsDefinition(columns => {
                        columns.RelativeColumn();
                        columns.ConstantColumn(1,Unit.Centimetre); //Währung
                        columns.ConstantColumn(3, Unit.Centimetre); //Betrag
                    });


                    gesamtaufstellung.Cell().Element(CellStyling).PaddingLeft(2, Unit.Centimetre).Text("Nettobetrag");
                    gesamtaufstellung.Cell().Element(CellStyling).Text(rechnung.Waehrung);
                    gesamtaufstellung.Cell().Element(CellStyling).AlignRight().Text(Geldbetrag(rechnung.Nettobetrag));


                    gesamtaufstellung.Cell();
                    gesamtaufstellung.Cell().ColumnSpan(2).Border(0.25f).BorderColor(Colors.Grey.Lighten1);

            


                    //Hier zeigen wir die verschiedenen MWst Sätze an und die darauf beruhenden Steuerbeträge an.
                    foreach (var steuersatzGruppe in rechnung.Rechnungspositionen.GroupBy(x => x.Steuersatz).OrderBy(x=> x.Key))
                    {

                        gesamtaufstellung.Cell().Element(CellStyling).PaddingLeft(2, Unit.Centimetre).Text(string.Format("{0:#0 %} {1} von {2} {3}", steuersatzGruppe.Key, rechnung.SteuerBezeichnung, Geldbetrag(steuersatzGruppe.Sum(x => x.GesamtNettobetrag)), rechnung.Waehrung));
                        gesamtaufstellung.Cell().Element(CellStyling).Text(rechnung.Waehrung);
                        gesamtaufstellung.Cell().Element(CellStyling).AlignRight().Text(Geldbetrag(steuersatzGruppe.Sum(x => x.Steuerbetrag)));
                    }

                    gesamtaufstellung.Cell();
                    gesamtaufstellung.Cell().ColumnSpan(2).Border(0.75f);

       
                    gesamtaufstellung.Cell().Element(CellStyling).PaddingLeft(2, Unit.Centimetre).Text("Bruttobetrag (Netto zzgl. " + rechnung.SteuerBezeichnung + ")").SemiBold();
                    gesamtaufstellung.Cell().Element(CellStyling).Text(rechnung.Waehrung);
                    gesamtaufstellung.Cell().Element(CellStyling).AlignRight().Text(Geldbetrag(rechnung.Bruttobetrag));

                    gesamtaufstellung.Cell();
                    gesamtaufstellung.Cell().ColumnSpan(2).Border(0.75f);


                    gesamtaufstellung.Cell();
                    gesamtaufstellung.Cell().ColumnSpan(2).PaddingTop(1.75f).Border(0.75f);


                    static IContainer CellStyling(IContainer c) => c.PaddingVertical(1, Unit.Millimetre);

                });

            });


            static IContainer CellStyling(IContainer c) => c.PaddingVertical(1.5f, Unit.Millimetre);

            uint GetSpaltenAnzahl()
            {
                uint returnValue = 4;
                if (showPos) { returnValue += 1; }
                if (showMengen) { returnValue += 2; }
                return returnValue;
            }


           


        }




        [Obsolete("Wird im Moment nicht benötigt, folgt einer veralteten Logik")]
        public static void ZaehlerdatenAufstellung(this IContainer container, List<ZaehlerDatenReturn> zaehler, decimal preisProImport ,decimal preisProBeleg)
        {

            TextStyle ts = TextStyle.Default.FontSize(9);

            container.DefaultTextStyle(ts)
                .Table(table =>
                {


                    // Spalten sind der QuestPdf library hier als Raster zu verstehen. Auf diese können sich dann
                    // imho die Header (die Tabellenüberschrift) sowie der Positionsblock (der Tabelle) beziehen.
                    table.ColumnsDefinition(columns =>
                    {
                        //Das Ziel dieser Tabelle muss es sein, dass die Spaltenbreiten im Header
                        //und den eigentlichen Zeilen die gleichen Spaltenbreiten haben.

                        columns.RelativeColumn();
                        columns.ConstantColumn(2, Unit.Centimetre);
                        columns.ConstantColumn(3, Unit.Centimetre);
                        columns.ConstantColumn(2, Unit.Centimetre);
                        columns.ConstantColumn(3, Unit.Centimetre);

                    });

                    // Der Tabellenheader (die Tabellenüberschrift) sollte auf jeder Seite erscheinen auf welche positionen der Tabelle geschrieben werden.
                    // das scheint von QuestPdf aber auch als gegeben genommen zu werden.
                    table.Header(header =>
                    {

                        header.Cell().Element(CellStyling).Text("Mandant").SemiBold();
                        header.Cell().Element(CellStyling).Text("Importe").SemiBold().AlignRight();
                        header.Cell().Element(CellStyling).Text("Nettopreis Importe").SemiBold().AlignRight();
                        header.Cell().Element(CellStyling).Text("Belege").SemiBold().AlignRight();
                        header.Cell().Element(CellStyling).Text("Nettopreis Belege").SemiBold().AlignRight();

                        //wir ziehen im folgenden die äußeste header Linie
                        header.Cell().ColumnSpan(5).Border(1);
                    });



                    //foreach beginnt ----------------------------------------------


                    var zaehlerJeKunde = zaehler.GroupBy(x => x.KundenNummer).OrderBy(x => Double.Parse(x.Key));
                    foreach(var item in zaehlerJeKunde)
                    {
                        string KundenNummer = item.Key;
                        string KundenName = item.First().Kurzbezeichnung;
                        int AnzahlBelege = item.Sum(x => x.AnzahlBelege);
                        int AnzahlImporte = item.Sum(x => x.AnzahlImporte);


                        table.Cell().Element(CellStyling).Text(KundenName + " (" +KundenNummer+  ")");
                        table.Cell().Element(CellStyling).Text(AnzahlImporte.ToString("N0")).AlignRight();
                        table.Cell().Element(CellStyling).Text(Geldbetrag(AnzahlImporte * preisProImport) + " EUR").AlignRight();
                        table.Cell().Element(CellStyling).Text(AnzahlBelege.ToString("N0")).AlignRight();
                        table.Cell().Element(CellStyling).Text(Geldbetrag(AnzahlBelege * preisProBeleg) + " EUR").AlignRight();


                        // nach jeder Zeile ziehen wir eine graue Trennlinie
                        table.Cell().ColumnSpan(5).Border(0.5f).BorderColor(Colors.Grey.Medium);


                    }


                    

                    // foreach endet ----------------------------------------------



                });

            static IContainer CellStyling(IContainer c) => c.PaddingTop(2, Unit.Millimetre).PaddingBottom(2, Unit.Millimetre);






        }

        private static string Geldbetrag(decimal zahl) => PreisFormat.Geldbetrag(zahl);

        private static string Einzelpreis(decimal zahl) => PreisFormat.Einzelpreis(zahl);

        private static string Anzahl(decimal zahl) => PreisFormat.Anzahl(zahl);


    }
}
