// Stand-in for the ADDISON COM interop — NOT the real ADDISON: the parts of a client (firm data, contacts) that
// ABasic.Interop.dll (Addison.Connect.ABasic) and Interop.addisonbasics.dll (addisonbasics) share; linked into both.
using AddisonStub.Daten;

#if ADDISONBASICS
namespace addisonbasics
#else
namespace Addison.Connect.ABasic
#endif
{
    public class AddFirmenMandant
    {
        internal AddFirmenMandant(string email, string staat)
        {
            m_Email = email;
            m_Staat = staat;
        }

        public string m_Email { get; }
        public string m_Staat { get; }
    }

    public class AddAnsprPartnerFachbereich
    {
        internal AddAnsprPartnerFachbereich(AnsprechpartnerDaten d)
        {
            m_pHauptAnsprechPartner = AddAnsprechPartner.Aus(d.Haupt);
            m_pFibuAnsprechPartner = AddAnsprechPartner.Aus(d.Fibu);
            m_pLohnAnsprechPartner = AddAnsprechPartner.Aus(d.Lohn);
            m_pBilanzAnsprechPartner = AddAnsprechPartner.Aus(d.Bilanz);
            m_pBSTAnsprechPartner = AddAnsprechPartner.Aus(d.BST);
            m_pPrivStAnsprechPartner = AddAnsprechPartner.Aus(d.PrivSt);
            m_pSTBAnsprechPartner = AddAnsprechPartner.Aus(d.STB);
            m_pSonstigeAnsprechPartner = AddAnsprechPartner.Aus(d.Sonstige);
        }

        public AddAnsprechPartner? m_pHauptAnsprechPartner { get; }
        public AddAnsprechPartner? m_pFibuAnsprechPartner { get; }
        public AddAnsprechPartner? m_pLohnAnsprechPartner { get; }
        public AddAnsprechPartner? m_pBilanzAnsprechPartner { get; }
        public AddAnsprechPartner? m_pBSTAnsprechPartner { get; }
        public AddAnsprechPartner? m_pPrivStAnsprechPartner { get; }
        public AddAnsprechPartner? m_pSTBAnsprechPartner { get; }
        public AddAnsprechPartner? m_pSonstigeAnsprechPartner { get; }
    }

    public class AddAnsprechPartner
    {
        private AddAnsprechPartner(string vorname, string name)
        {
            m_Vorname = vorname;
            m_Name = name;
        }

        public string m_Vorname { get; }
        public string m_Name { get; }

        internal static AddAnsprechPartner? Aus(PersonName? p) =>
            p == null ? null : new AddAnsprechPartner(p.Vorname ?? "", p.Name ?? "");
    }
}
