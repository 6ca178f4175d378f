using System;
using System.Collections;
using System.Linq;
using Microsoft.Win32;

namespace Ralvitix.LogikCS.Tools
{
    public class RegistryTools
    {
        private static string _autostartBereich = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";

        /// <summary>
        /// Schreibt oder löscht einen Wert im Autostart.
        /// </summary>
        /// <param name="programmName">Der Name des registrierten Programms.</param>
        /// <param name="pfad">Der Pfad zum Programm.</param>
        /// <param name="set">true = Wert anlegen/schreiben, false = Wert löschen</param>
        /// <returns>true, wenn geschrieben bzw. gelöscht wurde; false, wenn der Schlüssel fehlt oder der zu löschende Wert nicht existiert</returns>
        public static bool SetAutostartProgramm(string programmName, string pfad, bool set = true)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(_autostartBereich, true);
            if (rk == null) return false;
            if (rk.GetValueNames().SingleOrDefault(x => x == programmName) != null)
            {
                // Eintrag vorhanden: überschreiben oder löschen.
                if (set) rk.SetValue(programmName, "\"" + pfad + "\"");
                else rk.DeleteValue(programmName);
            }
            else
            {
                // Eintrag nicht vorhanden: beim Löschen nichts zu tun, sonst neu anlegen.
                if (!set) return false;
                rk.SetValue(programmName, "\"" + pfad + "\"");
            }
            return true;
        }

        /// <summary>
        /// Löscht alle Autostart-Einträge, deren Name genügend Teile des angegebenen Namens enthält.
        /// </summary>
        /// <param name="KeyName">Name, dessen durch Leerzeichen getrennte Teile im Eintragsnamen gesucht werden.</param>
        /// <param name="mindestAnteile">Mindestanzahl an Teilen, die im Eintragsnamen vorkommen müssen.</param>
        /// <returns>Anzahl der gelöschten Schlüssel.</returns>
        public static int DeleteAutostartKey(string KeyName, int mindestAnteile = 2)
        {
            int iGefunden = 0;
            RegistryKey rk = Registry.CurrentUser.OpenSubKey(_autostartBereich, true);
            if (rk == null) return iGefunden;
            if (rk.GetValueNames().Count() > 0)
            {
                // Schlüsselnamen splitten
                String[] teile = KeyName.ToLower().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                ArrayList loeschen  = new ArrayList();
                foreach (string eintrag in rk.GetValueNames())
                {
                    // Zählen, wie viele Teile im Eintragsnamen vorkommen.
                    var anzTreffer = 0;
                    foreach (string s in teile) { if (eintrag.ToLower().Contains(s)) anzTreffer += 1; }

                    if (anzTreffer >= mindestAnteile) loeschen.Add(eintrag);
                }
                // Erst nach der Auflistung löschen.
                foreach (string s in loeschen)
                {
                    rk.DeleteValue(s);
                    iGefunden += 1;
                }

            }
            return iGefunden;
        }


    }
}
