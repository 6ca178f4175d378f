/*
 * Reads up to 100 employee slots of the firm from Addison through an interop object loaded at
 * runtime, and appends each non-empty slot as a FirmaAnwender to Daten.KanzleiMitarbeiter.
 * LeseMitarbeiter is the public entry point and passes LeseMitarbeiterInternal to
 * ThreadHelfer.RunInSTAThread. Every property read goes through SafeGet, so a null or failing
 * field becomes an empty string. Errors are caught per field, per slot and for the whole run, and
 * only the last is logged, as a warning.
 */
using System;
using Ralvitix.LogikCS.Tools;
using Ralvitix.ModelsCS.GlobalRalvitixApi;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Addison;
using Ralvitix.ModelsCS.GlobalRalvitixApi.Enumerations;

namespace Ralvitix.LogikCS.KlientSoftware.Addison
{
    /// <summary>
    /// Importiert Mitarbeiter der Kanzlei
    /// </summary>
    public class KanzleiMitarbeiter: Connect
    {
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="KanzleiMitarbeiter"/> Klasse.
        /// </summary>
        /// <param name="daten">Arbeitscontainer</param>
        public KanzleiMitarbeiter(Container daten)
            : base(daten)
        {
        }

        /// <summary>
        /// Liest die Kanzlei-Mitarbeiter aus Addison.
        /// </summary>
        public void LeseMitarbeiter()
            => ThreadHelfer.RunInSTAThread(LeseMitarbeiterInternal);

        /// <summary>
        /// Sicherer Dynamic-Getter: Fängt Late-Bound-Exceptions ab und gibt Default zurück.
        /// Verhindert Crash bei unvollständig angelegten Kanzlei-Mitarbeitern.
        /// </summary>
        private static string SafeGet(Func<object> getter)
        {
            // Any exception from the late-bound getter, including a missing member, yields an
            // empty string instead of propagating.
            try
            {
                dynamic val = getter();
                // Null becomes an empty string and whitespace is trimmed, for example " Meier "
                // becomes "Meier".
                return val?.ToString()?.Trim() ?? string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Interne Implementierung: Liest die Kanzlei-Mitarbeiter aus Addison.
        /// </summary>
        private void LeseMitarbeiterInternal()
        {
            try
            {
                // The assembly is loaded from the application base directory and the class is
                // created by name; as dynamic, all later member calls resolve only at runtime.
                dynamic bwKanzlei = System.Reflection.Assembly.UnsafeLoadFrom(System.IO.Path.Combine(AppContext.BaseDirectory, "Interop.AKANZLEILib.dll"))
                    .CreateInstance("AKANZLEILib.AddKanzleiImpClass");
                bwKanzlei.SetCurrentKanzlei(1);
                // The loop index is both the slot requested from GetMitarbeiter and the stored
                // AddisonMitarbeiterNr.
                for (int i = 1; i <= 100; i++)
                {
                    // A failure in one slot skips only that slot; earlier entries stay in the
                    // list.
                    try
                    {
                        var mitarbeiter = bwKanzlei.GetMitarbeiter[i];
                        if (mitarbeiter == null)
                            continue;

                        // Late-Bound-Property-Zugriffe absichern
                        string nachname = SafeGet(() => mitarbeiter.m_Name1);
                        string vorname  = SafeGet(() => mitarbeiter.m_Name2);
                        // A slot is skipped only if both names are empty, so a slot with just a
                        // surname is still imported.
                        if (string.IsNullOrEmpty(vorname) && string.IsNullOrEmpty(nachname))
                            continue; // komplett leerer Slot überspringen

                        Daten.KanzleiMitarbeiter.Add(new FirmaAnwender
                                                         {
                                                             AddisonMitarbeiterNr    = i,
                                                             Nachname                = nachname,
                                                             Vorname                 = vorname,
                                                             Mail                    = SafeGet(() => mitarbeiter.m_Email),
                                                             KurzName                = SafeGet(() => mitarbeiter.m_KWahl),
                                                         });
                    }
                    catch { /* einzelner korrupter Slot überspringen */ }
                }
            }
            catch (Exception ex)
            {
                // Reached when loading, creating or SetCurrentKanzlei fails; entries already added
                // remain in the list.
                LogException("Lesen der Kanzlei-Mitarbeiter", ex, FehlerArten.x_Warnungslog);
            }
        }
    }
}
