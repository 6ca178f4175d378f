/*
 * Holds master data for one FirmenKunden entry: names, short names, tax number, an active flag,
 * mail, Unternehmensgegenstand and Branche. For each of eight Ap roles (Haupt, Fibu, Lohn, Bilanz,
 * BST, PrivSt, STB, Sonstige) it keeps a contact's first name, last name and mail. Its
 * FirmenKundenStammdatenWirtschaftsjahre rows hang off it as children, and each points back
 * through FirmenKundenStammdatenId.
 */
namespace Ralvitix.DataCS.ZALLABEX_GLOBAL_API
{
    using System.Collections.Generic;
    
    public class FirmenKundenStammdaten
    {
        /// <summary>
        /// Starts the Wirtschaftsjahre collection empty so a new record can take year rows at once.
        /// </summary>
        public FirmenKundenStammdaten()
        {
            this.FirmenKundenStammdatenWirtschaftsjahre = new HashSet<FirmenKundenStammdatenWirtschaftsjahre>();
        }
    
        public long Id { get; set; }
        public string Name { get; set; }
        public string Name2 { get; set; }
        public string KurzName { get; set; }
        public string KurzBezeichnung { get; set; }
        public string Steuernummer { get; set; }
        public bool IstAktiv { get; set; }
        public string Mail { get; set; }
        public string Unternehmensgegenstand { get; set; }
        public string Branche { get; set; }
        /// <summary>
        /// Each Ap role uses the same three parts, Vorname and Nachname here and Mail in the block
        /// below, so adding a role means adding all three properties.
        /// </summary>
        public string ApHauptVorname { get; set; }
        public string ApHauptNachname { get; set; }
        public string ApFibuVorname { get; set; }
        public string ApFibuNachname { get; set; }
        public string ApLohnVorname { get; set; }
        public string ApLohnNachname { get; set; }
        public string ApBilanzVorname { get; set; }
        public string ApBilanzNachname { get; set; }
        public string ApBSTVorname { get; set; }
        public string ApBSTNachname { get; set; }
        public string ApPrivStVorname { get; set; }
        public string ApPrivStNachname { get; set; }
        public string ApSTBVorname { get; set; }
        public string ApSTBNachname { get; set; }
        public string ApSonstigeVorname { get; set; }
        public string ApSonstigeNachname { get; set; }
        public string ApHauptMail { get; set; }
        public string ApFibuMail { get; set; }
        public string ApLohnMail { get; set; }
        public string ApBilanzMail { get; set; }
        public string ApBSTMail { get; set; }
        public string ApPrivStMail { get; set; }
        public string ApSTBMail { get; set; }
        public string ApSonstigeMail { get; set; }
    
        /// <summary>
        /// Unlike the link entities beside it, this type has no FirmenKundenId property next to its
        /// FirmenKunden reference.
        /// </summary>
        public virtual FirmenKunden FirmenKunden { get; set; }
        public virtual ICollection<FirmenKundenStammdatenWirtschaftsjahre> FirmenKundenStammdatenWirtschaftsjahre { get; set; }
    }
}
