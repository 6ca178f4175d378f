/*
 * Reads the employees of one office through the Addison office object, using office 1 when no id
 * is given.
 */
using System;
using System.Collections.Generic;
using addisonbasics;
using AKANZLEILib;
using Ralvitix.ModelsCS.Addison;

namespace Ralvitix.LogikCS.Addison;

public class Kanzleien : Connect
{
    private long _addKanzleiId = 1L;

    public Kanzleien()
    {
        // The implicit base constructor has already connected with its built-in user, so this
        // connects a second time with the same credentials.
        addisonConnection.ConnectEx(addisonUser, addisonPasswort);
    }

    public Kanzleien(long kanzleiId)
    {
        _addKanzleiId = kanzleiId;
        addisonConnection.ConnectEx(addisonUser, addisonPasswort);
    }

    public List<object> GetAlleMitarbeiter()
    {
        List<object> mitarbeiter = new List<object>();
        AddKanzleiImp kanz = new AddKanzleiImpClass();
        kanz.SetCurrentKanzlei((int)_addKanzleiId);
        // Only slots 1 to 100 are polled, and empty ones are skipped.
        for (var i = 1; i <= 100; i++)
        {
            object? ma = kanz.get_GetMitarbeiter(i);
            if (ma is not null)
                mitarbeiter.Add(ma);
        }

        return mitarbeiter;
    }

    public new void Dispose()
    {
        base.Dispose();
    }
}
