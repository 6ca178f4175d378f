/*
 * Reads client (Mandant) data from the inherited _addisonConnect and maps it into the library's
 * own models. GetMandanten and GetMandant wrap the three basic fields through
 * InnerWrapAddMandantToKkMandant. GetMandantAnsprechpartner picks the contact for one department
 * and builds dotted name strings. GetAlleAnsprechpartner calls it once per MandantFachbereich
 * value, so each call repeats the client lookup. GetFreiesFeld returns a named field of the client
 * straight from the indexer.
 */
using addisonbasics;
using Ralvitix.AddisonToKK.Models;
using Ralvitix.AddisonToKK.Models.Enumerations;
using System;
using System.Collections.Generic;

namespace Ralvitix.AddisonToKK
{
    public class Mandanten : AddisonBaseConnect
    {
        public Mandanten(string addisonUser, string addisonPasswort) : base(addisonUser, addisonPasswort)
        {
        }

        public List<Mandant> GetMandanten()
        {
            List<Mandant> mandantenList = new List<Mandant>();

            // A null collection yields an empty list rather than null.
            var addMandanten = _addisonConnect.GetMandanten;
            if (addMandanten != null)
            {
                // Each entry is dynamic. A missing m_Kurzname, m_Name or m_MandantenNr member
                // fails only at runtime, inside the wrapper.
                foreach (dynamic addMandant in addMandanten)
                {
                    mandantenList.Add(InnerWrapAddMandantToKkMandant(addMandant));
                }
            }

            return mandantenList;
        }

        public Mandant GetMandant(int addisonMandantId)
        {
            var addMandant = _addisonConnect[addisonMandantId];
            // An unknown id returns null here, unlike the contact methods.
            return addMandant != null ? InnerWrapAddMandantToKkMandant(addMandant) : null;
        }

        public MandantAnsprechpartner GetMandantAnsprechpartner(int addisonMandantId, MandantFachbereich bereich)
        {
            // This object is always returned. For an unknown client every field stays at its
            // default, and Fachbereich is not set.
            MandantAnsprechpartner mandantAnsprechpartner = new MandantAnsprechpartner();

            var addMandant = _addisonConnect[addisonMandantId];
            if (addMandant != null)
            {
                mandantAnsprechpartner.MandantName = addMandant.m_Name;
                mandantAnsprechpartner.MandantId = addMandant.m_MandantenNr;
                // The department is stored as the enum member name.
                mandantAnsprechpartner.Fachbereich = bereich.ToString();

                AddAnsprPartnerFachbereich ansprechpartner = addMandant.m_pAnsprPartnerFachbereich;
                // When the client has no department contacts, the names and both combined strings
                // stay unset.
                if (ansprechpartner != null)
                {
                    // A department contact that is null yields null names through the ?.
                    // operators. That then gives empty combined strings.
                    switch (bereich)
                    {
                        case MandantFachbereich.BetrieblicheSteuern:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pBSTAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pBSTAnsprechPartner?.m_Name;
                            break;

                        case MandantFachbereich.Bilanz:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pBilanzAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pBilanzAnsprechPartner?.m_Name;
                            break;

                        case MandantFachbereich.Fibu:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pFibuAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pFibuAnsprechPartner?.m_Name;
                            break;

                        case MandantFachbereich.Hauptansprechpartner:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pHauptAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pHauptAnsprechPartner?.m_Name;
                            break;

                        case MandantFachbereich.Lohn:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pLohnAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pLohnAnsprechPartner?.m_Name;
                            break;

                        case MandantFachbereich.PrivateSteuern:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pPrivStAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pPrivStAnsprechPartner?.m_Name;
                            break;

                        case MandantFachbereich.Sonstiges:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pSonstigeAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pSonstigeAnsprechPartner?.m_Name;
                            break;

                        case MandantFachbereich.Steuerberatung:
                            mandantAnsprechpartner.Vorname = ansprechpartner.m_pSTBAnsprechPartner?.m_Vorname;
                            mandantAnsprechpartner.Nachname = ansprechpartner.m_pSTBAnsprechPartner?.m_Name;
                            break;
                    }

                    // Both parts must be non-empty, or the result is an empty string. For example,
                    // Vorname "Äb" and Nachname "Öß" give "Äb.Öß".
                    mandantAnsprechpartner.VornameNachname = (!string.IsNullOrEmpty(mandantAnsprechpartner.Vorname) && !string.IsNullOrEmpty(mandantAnsprechpartner.Nachname)) ? $"{mandantAnsprechpartner.Vorname}.{mandantAnsprechpartner.Nachname}" : string.Empty;                    
                    // Only German umlauts and ß are transliterated, so "Äb.Öß" becomes "Aeb.Oess".
                    // Other accented letters pass through unchanged.
                    mandantAnsprechpartner.VornameNachnameClean = mandantAnsprechpartner.VornameNachname.Replace("Ä", "Ae").Replace("Ö", "Oe").Replace("Ü", "Ue").Replace("ä", "ae").Replace("ö", "oe").Replace("ü", "ue").Replace("ß", "ss");
                }
            }

            return mandantAnsprechpartner;
        }

        public List<MandantAnsprechpartner> GetAlleAnsprechpartner(int addisonMandantId)
        {
            List<MandantAnsprechpartner> ansprechpartnerList = new List<MandantAnsprechpartner>();

            // The list gets one entry per enum value, in the order Enum.GetValues returns them.
            // This holds even for an unknown client, where every entry is empty.
            foreach (MandantFachbereich fachbereich in Enum.GetValues(typeof(MandantFachbereich)))
            {
                ansprechpartnerList.Add(GetMandantAnsprechpartner(addisonMandantId, fachbereich));
            }

            return ansprechpartnerList;
        }

        /// <summary>
        /// Member names are resolved at runtime on the dynamic argument.
        /// </summary>
        private Mandant InnerWrapAddMandantToKkMandant(dynamic addMandant)
        {
            return new Mandant()
            {
                Kurzname = addMandant.m_Kurzname,
                Name = addMandant.m_Name,
                Nummer = addMandant.m_MandantenNr
            };
        }

        public string GetFreiesFeld(int addisonMandantId, string name)
        {
            var addMandant = _addisonConnect[addisonMandantId];
            // There is no null check here. An unknown id makes this indexing throw instead of
            // returning null.
            return addMandant[name];
        }
    }
}
