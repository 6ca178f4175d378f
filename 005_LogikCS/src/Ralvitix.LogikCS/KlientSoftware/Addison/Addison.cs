/*
 * Reads staff records for each customer number in the shared container through a COM payroll
 * object and appends them as Person entries to the container's staff list. The constructor calls
 * Init and GetPersonal right away, so constructing the class is what loads the data, while Import
 * is not supported.
 */
using System;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;
using Ralvitix.ModelsCS.Import.Schnittstellen;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    public class Personal : Connect, IImportToKlientSoftware
    {
        public Personal(Container daten) : base(daten)
        {
            Init();
            GetPersonal();
        }

        public void Init()
        {

        }
        

        public void GetPersonal()
        {
            // With no customer numbers there is nothing to attach, so no STA thread or COM
            // instance is created.
            if (Daten.KundenNummern.Count == 0)
                return;

            // Die gesamte Logik plus COM-Interop-Operationen in den STA-Thread auslagern
            ThreadHelfer.RunInSTAThread(() =>
            {
                dynamic oLohn = _alohnInterOp.CreateInstance("AddisonLohn.LohnClass");

                // Über alle zugewiesenen Kundennummern iterieren
                foreach (var mandantenNummer in Daten.KundenNummern)
                {
                    // A failure for one customer number, such as a non-numeric number rejected by
                    // int.Parse, is logged as a warning and the loop moves on to the next; persons
                    // already added for it stay in the list.
                    try
                    {
                        oLohn.AttachMandantenNr(int.Parse(mandantenNummer));
                        if (oLohn == null)
                        {
                            InnerLogToFile($"Kunde (Mandant) {mandantenNummer} hat kein Personal", FehlerArten.Warnung);
                            continue;
                        }

                        if (oLohn.Personal.Count > 0)
                        {
                            foreach (var person in oLohn.Personal)
                            {
                                // Company id and number come from the user's company, while the
                                // customer number is taken from each COM person's FirmenNr.
                                Daten.Personal.Add(new Person
                                {
                                    FirmenId = Daten.Anwender.Firma.Id,
                                    FirmenNr = Daten.Anwender.Firma.FirmenNummer,
                                    KundenNummer = person.FirmenNr.ToString(),
                                    Name = (string)person.Name.ToString(),
                                    Nummer = long.Parse(person.Nummer.ToString())
                                });

                                // In debug mode this return leaves the whole lambda once ten
                                // persons are collected, so all later customer numbers are skipped
                                // too.
                                if (Daten.Anwender.Debug && Daten.Personal.Count == 10)
                                    return;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        InnerLogToFile($"Kunde (Mandant) {mandantenNummer}: Personal konnte nicht vollständig gelesen werden: {ex.Message}", FehlerArten.Warnung);
                        continue;
                    }
                }
            });
        }
            
        public void Import()
        {
            throw new NotSupportedException();
        }
    }
}
