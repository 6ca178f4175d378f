/*
 * Writes account data into an Addison client's free fields, repeating until its Login field reads
 * back the given login or time runs out.
 */
using addisonbasics;
using Ralvitix.ModelsCS.Addison;
using Ralvitix.ModelsCS.Schnittstellen;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Ralvitix.LogikCS.Addison;

public class Freifelder : Connect
{
    /// <summary>
    /// Time limit in minutes; once reached, SetCloudAccountToAddison returns false.
    /// </summary>
    private int _ablaufMinuten { get; set; } = 1;

    public Freifelder()
    {
    }

    public bool SetCloudAccountToAddison(long addisonMandantId, string login, string anzeigeName, string passwort, string mail)
    {
        var sw = new System.Diagnostics.Stopwatch();
        sw.Start();
        // A missing client returns false.
        AddMandant? mandant = addisonConnection.get_GetMandant((int)addisonMandantId);
        if (mandant is not null)
        {
            // Null counts as empty on both sides; if Login already matches, nothing is written and
            // the method returns true.
            while (!((mandant.get_FreiesFeld("Login") ?? "") == (login ?? "")))
            {
                if (sw.Elapsed.TotalMinutes >= _ablaufMinuten)
                    return false;
                mandant.set_FreiesFeld("Login", login);
                mandant.set_FreiesFeld("Angezeigter Name", anzeigeName);
                mandant.set_FreiesFeld("Passwort", passwort);
                mandant.set_FreiesFeld("E-Mail", mail);
            }
            sw.Stop();
            return true;
        }
        else
        {
            sw.Stop();
            return false;
        }
    }
}
