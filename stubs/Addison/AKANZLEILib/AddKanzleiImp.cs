// Stand-in for the ADDISON COM interop (Interop.AKANZLEILib.dll, namespace AKANZLEILib: AddKanzleiImp, eKanzleiFieldTags) — NOT the real ADDISON.
// Bound at compile time (static) by 002 Ralvitix.AddisonToKK.Kanzlei.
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
    public class AddKanzleiImp : IAddKanzleiImp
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
