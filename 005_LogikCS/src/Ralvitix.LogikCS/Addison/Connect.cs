using System;
using System.Web;
using Ralvitix.LogikCS.Exceptions;

namespace Ralvitix.LogikCS.Addison;

/// <summary>
/// Zentrale Klasse für die Verbindung zu Addison!
/// stellt Basisfunktionen zum anbinden bereit
/// </summary>
[Obsolete("Ralvitix.AddisonToKK verwenden!!!")]
public abstract class Connect : IDisposable
{
    private int loggerGruppe = new Random().Next(100000);

    /// <summary>
    /// Die Initialbediener
    /// </summary>
    protected string addisonUser;

    protected string addisonPasswort;

    [Obsolete("nicht mehr verwenden, die festen Parameter muessen hier raus!!!!!! Wer war das wieder! Ausserdem soll Ralvitix.AddisonToKK verwendet werden!!!!")]
    public Connect()
    {
        addisonUser = "TN_IMPORT";
        addisonPasswort = "<ADDISON_PASSWORD>";
        InnerConn();
    }

    public Connect(string user, string passwort)
    {
        addisonUser = user;
        addisonPasswort = passwort;
        InnerConn();
    }

    private void InnerConn()
    {
        addisonConnection.ConnectEx(addisonUser, addisonPasswort);
        if (addisonConnection.IsOpen != 0)
            return;
        throw new AddisonException("Verbindung ist geschlossen bei " + Environment.UserName + ".");
    }

    /// <summary>
    /// die Verbindung zum Addison zur operativen Arbeit mit der Addison-Api einmalig pro Client
    /// </summary>
    protected internal addisonbasics.AddBOManager addisonConnection = new addisonbasics.AddBOManagerClass();

    /// <summary>
    /// Logeintrag als Ralvitix.ModelsCS.GlobalLogEintrag erzeugen
    /// </summary>
    /// <param name="text"></param>
    /// <param name="thema"></param>
    protected void log(string text, ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten thema = ModelsCS.GlobalRalvitixApi.Enumerations.FehlerArten.Info)
    {
        var log = new ModelsCS.GlobalLogEintrag
        {
            Datum = DateTime.Now,
            Anwender = addisonUser,
            Anwendung = GetType().Namespace + " => " + GetType().Name,
            Text = "- " + text,
            Thema = thema,
            Gruppierung = (long)loggerGruppe
        };
    }

    public void Dispose()
    {
    }
}
