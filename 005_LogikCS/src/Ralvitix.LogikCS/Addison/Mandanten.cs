/*
 * Reads client records (AddMandant) through the inherited connection and derives values from them.
 * Each lookup first calls ConnectEx with the inherited user and password, then throws
 * AddisonException if IsOpen reports 0. GetSitzland and GetMandantAnsprechpartner both build on
 * GetMandant. GetSitzland maps the client's state code to a Laender entry and falls back to the
 * entry with Iso "de". GetMandantAnsprechpartner picks the contact person for a department and
 * resolves that name to a Windows account through ActiveDirectory.
 */
using addisonbasics;
using Ralvitix.LogikCS.DataBaseLogik;
using Ralvitix.LogikCS.Exceptions;
using Ralvitix.LogikCS.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ralvitix.LogikCS.Addison
{
    public class Mandanten : Connect
    {
        public Mandanten() : base()
        { }

        public Mandanten(Ralvitix.DataCS.ZALLABEX.Umgebung env) : base()
        { }


        public List<object> GetMandanten()
        {
            // The connection is opened again on every call, before the IsOpen check, so callers
            // need no separate connect step.
            addisonConnection.ConnectEx(addisonUser, addisonPasswort);

            if (addisonConnection.IsOpen == 0)
                throw new AddisonException("Verbindung ist geschlossen.");

            var mandantenCol = addisonConnection.GetMandanten;
            var lstmandanten = new List<object>();

            // An empty collection yields an empty list rather than null.
            if (mandantenCol.Count > 0)
            {
                // The foreach casts each element to AddMandant, so an element of another type
                // throws InvalidCastException.
                foreach (AddMandant addMandant in mandantenCol)
                    lstmandanten.Add(addMandant);
            }

            return lstmandanten;
        }

        public AddMandant GetMandant(int MandantId)
        {
            addisonConnection.ConnectEx(addisonUser, addisonPasswort);

            if (addisonConnection.IsOpen == 0)
                throw new AddisonException("Verbindung ist geschlossen.");

            return addisonConnection.get_GetMandant(MandantId);
        }

        public DataCS.ZALLABEX.Laender GetSitzland(long MandantId)
        {
            // The cast to int assumes the id fits in int range.
            var mandant = GetMandant((int)MandantId);

            var lb = new Laender();
            // An empty or all-blank state code takes the "de" fallback.
            string strStaatskuerzel = (mandant.m_pFirmenMandant.m_Staat.ToString().Trim() ?? "");

            if (string.IsNullOrEmpty(strStaatskuerzel))
            {
                // SingleOrDefault returns null if no country has Iso "de" and throws if several
                // do.
                return lb.GetAlleLaender().SingleOrDefault(x => x.Iso == "de");
            }
            else
            {
                // A null LaenderkuerzelAddison compares as "". For example, state code "A" returns
                // the first country whose Addison code is "A", and with no match the "de" lookup
                // follows.
                IEnumerable<DataCS.ZALLABEX.Laender> collection = lb.GetAlleLaender().
                                                    Where(x => (x.LaenderkuerzelAddison ?? "") == (strStaatskuerzel ?? ""));
                if (collection.Count() > 0)
                    return collection.First();
                else
                {
                    return lb.GetAlleLaender().SingleOrDefault(x => x.Iso == "de");
                }
            }
            
        }

        public string GetMandantAnsprechpartner(long addMandantId, ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich bereich)
        {
            // Connection failures from GetMandant are thrown to the caller, because this call sits
            // outside the try block.
            var mandant = GetMandant((int)addMandantId);

            if (mandant != null)
            {
                var p = mandant.m_pAnsprPartnerFachbereich;
                if (p == null) return null;

                // Any exception in the try block is swallowed and yields null, including a null
                // contact object or a failing ActiveDirectory lookup.
                try
                {
                    string strPartner;

                    switch (bereich)
                    {
                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.Assistenz:
                            strPartner = p.m_pBSTAnsprechPartner.m_Vorname + " " + p.m_pBSTAnsprechPartner.m_Name;
                            break;

                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.Jahresabschluss:
                            strPartner = p.m_pBilanzAnsprechPartner.m_Vorname + " " + p.m_pBilanzAnsprechPartner.m_Name;
                            break;

                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.Fibu:
                            // Only the Fibu branch checks its contact object for null; for the
                            // other departments a null contact is left to the catch.
                            if (p.m_pFibuAnsprechPartner == null) return null;

                            strPartner = p.m_pFibuAnsprechPartner.m_Vorname + " " + p.m_pFibuAnsprechPartner.m_Name;
                            break;

                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.Hauptverantwortlich:
                            strPartner = p.m_pHauptAnsprechPartner.m_Vorname + " " + p.m_pHauptAnsprechPartner.m_Name;
                            break;

                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.Lohn:
                            strPartner = p.m_pLohnAnsprechPartner.m_Vorname + " " + p.m_pLohnAnsprechPartner.m_Name;
                            break;

                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.PrivatSteuern:
                            strPartner = p.m_pPrivStAnsprechPartner.m_Vorname + " " + p.m_pPrivStAnsprechPartner.m_Name;
                            break;

                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.Sonstiges:
                            strPartner = p.m_pSonstigeAnsprechPartner.m_Vorname + " " + p.m_pSonstigeAnsprechPartner.m_Name;
                            break;

                        case ModelsCS.GlobalRalvitixApi.Enumerations.MandantFachbereich.SteuerlicheBeratung:
                            strPartner = p.m_pSTBAnsprechPartner.m_Vorname + " " + p.m_pSTBAnsprechPartner.m_Name;
                            break;

                        default:
                            return null;
                    }

                    // The first and last space-separated tokens are used as first name and
                    // surname, so "Anna Maria Beispiel" passes "Anna" and "Beispiel". With both
                    // names empty the string is " ", which passes this check and passes "" and "".
                    if (!(strPartner == string.Empty))
                        return new ActiveDirectory().getWindowsAccountName(strPartner.Split(' ').First(), strPartner.Split(' ').Last()).ToString();
                }
                catch (Exception ex)
                { }

                // Reached when the combined name is empty or an exception was caught.
                return null;
            }
            else
                return null;
        }


    }
}
