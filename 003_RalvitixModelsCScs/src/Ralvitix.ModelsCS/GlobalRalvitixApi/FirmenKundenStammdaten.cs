/*
 * Models a firm customer's master data in two layers: the request class carries the flat columns,
 * and the return class inherits all of them and adds the list of fiscal years. Because the return
 * type derives from the request type, a loaded record can be used wherever a request is expected
 * without copying fields. Every string and the list start empty, so a fresh instance holds no
 * nulls. The visibility class declares no members.
 */
using System.Collections.Generic;

namespace Ralvitix.ModelsCS.GlobalRalvitixApi
{
    /// <summary>
    /// Stammdaten eines Firmenkunden (FirmenKunden/GetFirmenKundeStammdaten/{firmenId}/{firmenKundenNummer});
    /// Felder wie Tabelle FirmenKundenStammdaten, dazu deren Wirtschaftsjahre (Kontenermittler)
    /// </summary>
    public class FirmenKundenStammdatenReturn : FirmenKundenStammdatenRequest
    {
        /// <summary>
        /// Starts as an empty list, so code can iterate it even when no fiscal years were filled
        /// in.
        /// </summary>
        public List<WirtschaftsjahrReturn> FirmenKundenStammdatenWirtschaftsjahre { get; set; } = new List<WirtschaftsjahrReturn>();
    }

    /// <summary>
    /// Stammdaten eines Firmenkunden speichern (FirmenKunden/SetFirmenKundeStammdaten);
    /// Felder wie Tabelle FirmenKundenStammdaten (Wirtschaftsjahre gehen über SetWirtschaftsjahr/UpdateWirtschaftsjahr)
    /// </summary>
    public class FirmenKundenStammdatenRequest
    {
        public long Id { get; set; }
        public string Name { get; set; } = string.Empty;
        public string Name2 { get; set; } = string.Empty;
        public string KurzName { get; set; } = string.Empty;
        public string KurzBezeichnung { get; set; } = string.Empty;
        public string Steuernummer { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to false, so an instance built without setting this flag marks the customer
        /// inactive.
        /// </summary>
        public bool IstAktiv { get; set; }
        public string Mail { get; set; } = string.Empty;
        public string Unternehmensgegenstand { get; set; } = string.Empty;
        public string Branche { get; set; } = string.Empty;
        /// <summary>
        /// The contact persons follow one pattern: a Vorname/Nachname pair per role, in a fixed
        /// order of eight roles (Haupt, Fibu, Lohn, Bilanz, BST, PrivSt, STB, Sonstige).
        /// </summary>
        public string ApHauptVorname { get; set; } = string.Empty;
        public string ApHauptNachname { get; set; } = string.Empty;
        public string ApFibuVorname { get; set; } = string.Empty;
        public string ApFibuNachname { get; set; } = string.Empty;
        public string ApLohnVorname { get; set; } = string.Empty;
        public string ApLohnNachname { get; set; } = string.Empty;
        public string ApBilanzVorname { get; set; } = string.Empty;
        public string ApBilanzNachname { get; set; } = string.Empty;
        public string ApBSTVorname { get; set; } = string.Empty;
        public string ApBSTNachname { get; set; } = string.Empty;
        public string ApPrivStVorname { get; set; } = string.Empty;
        public string ApPrivStNachname { get; set; } = string.Empty;
        public string ApSTBVorname { get; set; } = string.Empty;
        public string ApSTBNachname { get; set; } = string.Empty;
        public string ApSonstigeVorname { get; set; } = string.Empty;
        public string ApSonstigeNachname { get; set; } = string.Empty;
        /// <summary>
        /// The mail addresses repeat the same eight roles in the same order, so adding a role means
        /// adding three properties.
        /// </summary>
        public string ApHauptMail { get; set; } = string.Empty;
        public string ApFibuMail { get; set; } = string.Empty;
        public string ApLohnMail { get; set; } = string.Empty;
        public string ApBilanzMail { get; set; } = string.Empty;
        public string ApBSTMail { get; set; } = string.Empty;
        public string ApPrivStMail { get; set; } = string.Empty;
        public string ApSTBMail { get; set; } = string.Empty;
        public string ApSonstigeMail { get; set; } = string.Empty;
    }

    /// <summary>
    /// Sichtbarkeit der Stammdaten eines Firmenkunden (FirmenKunden/GetStammdatenSichtbarkeit, SetStammdatenSichtbarkeit).
    /// Felder unbekannt: im Repo wird kein Member benutzt und es gibt keine passende Tabelle.
    /// </summary>
    public class FirmenKundenStammdatenSichtbarkeitReturn
    {
    }
}
