// Stand-in for the ADDISON COM interop (Interop.AKANZLEILib.dll, namespace AKANZLEILib: AddKanzleiImp, eKanzleiFieldTags) — NOT the real ADDISON.
// Bound at compile time (static) by 002 Ralvitix.AddisonToKK.Kanzlei and the older Ralvitix.LogikCS.Addison.Kanzleien; late-bound by KanzleiMitarbeiter.
using System;
using System.Linq;
using AddisonStub.Daten;

namespace AKANZLEILib
{
    /// <summary>Field tags for the default member of AddKanzleiImp. Only the tag the callers use; the value is not ADDISON's.</summary>
    public enum eKanzleiFieldTags
    {
        cInstanceName = 0,
    }

    public interface IAddKanzleiImp
    {
        void SetCurrentKanzlei(int kanzleiNr);
        object this[eKanzleiFieldTags feld] { get; }
    }

    /// <summary>Tax-office object: SetCurrentKanzlei, then read fields. A class (not a COM interface), so <c>new AddKanzleiImp()</c> works.</summary>
    public partial class AddKanzleiImp : IAddKanzleiImp
    {
        private KanzleiDaten? _kanzlei;

        /// <summary>Selects the Kanzlei from addison.json (<c>Kanzleien[].Nummer</c>). Throws for an unknown number.</summary>
        public void SetCurrentKanzlei(int kanzleiNr)
        {
            _kanzlei = null;
            _kanzlei = Datenbestand.Laden().Kanzleien.FirstOrDefault(k => k.Nummer == kanzleiNr)
                ?? throw new InvalidOperationException($"ADDISON stand-in (AKANZLEILib): Kanzlei {kanzleiNr} not found.");
        }

        /// <summary>Default member: <c>cInstanceName</c> gives an <see cref="AddKanzleiName"/> (m_Name1, m_Name2).</summary>
        public object this[eKanzleiFieldTags feld]
        {
            get
            {
                var k = _kanzlei ?? throw new InvalidOperationException("ADDISON stand-in (AKANZLEILib): no Kanzlei selected (call SetCurrentKanzlei first).");
                return feld switch
                {
                    eKanzleiFieldTags.cInstanceName => new AddKanzleiName(k.Name1 ?? "", k.Name2 ?? ""),
                    _ => throw new ArgumentOutOfRangeException(nameof(feld), feld, "ADDISON stand-in (AKANZLEILib): field not supported."),
                };
            }
        }
    }

    public partial class AddKanzleiImp
    {
        /// <summary>Staff member <paramref name="nr"/> of the selected Kanzlei (m_Name1 = surname, m_Name2 = first name, m_Email, m_KWahl), or null.</summary>
        public object? get_GetMitarbeiter(int nr)
        {
            var k = _kanzlei ?? throw new InvalidOperationException("ADDISON stand-in (AKANZLEILib): no Kanzlei selected (call SetCurrentKanzlei first).");
            var m = k.Mitarbeiter.FirstOrDefault(x => x.Nummer == nr);
            return m == null ? null : new AddKanzleiMitarbeiter(m.Name1 ?? "", m.Name2 ?? "", m.Email ?? "", m.KWahl ?? "");
        }

        /// <summary>Indexed-property form for late-bound callers: <c>GetMitarbeiter[nr]</c>.</summary>
        public MitarbeiterIndex GetMitarbeiter => new(this);
    }

    public class MitarbeiterIndex
    {
        private readonly AddKanzleiImp _kanzlei;
        internal MitarbeiterIndex(AddKanzleiImp kanzlei) => _kanzlei = kanzlei;
        public object? this[int nr] => _kanzlei.get_GetMitarbeiter(nr);
    }

    public class AddKanzleiMitarbeiter : AddKanzleiName
    {
        internal AddKanzleiMitarbeiter(string name1, string name2, string email, string kwahl) : base(name1, name2)
        {
            m_Email = email;
            m_KWahl = kwahl;
        }

        public string m_Email { get; }
        public string m_KWahl { get; }
    }

    /// <summary>Coclass name used by the older callers (<c>AddKanzleiImp x = new AddKanzleiImpClass()</c>).</summary>
    public class AddKanzleiImpClass : AddKanzleiImp
    {
    }

    /// <summary>Name of the Kanzlei (public, so callers can read it through dynamic).</summary>
    public class AddKanzleiName
    {
        internal AddKanzleiName(string name1, string name2)
        {
            m_Name1 = name1;
            m_Name2 = name2;
        }

        public string m_Name1 { get; }
        public string m_Name2 { get; }
    }
}
