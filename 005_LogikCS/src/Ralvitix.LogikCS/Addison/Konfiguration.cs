/*
 * Bare Connect subclass; the configuration constructor logs in with the global Addison user and
 * password.
 */
using Ralvitix.ModelsCS;

namespace Ralvitix.LogikCS.Addison;

public class Konfiguration : Connect
{
    public Konfiguration()
    {
    }

    public Konfiguration(ImportKonfiguration config) : base(config.GlobalKonfiguration.AddisonUser, config.GlobalKonfiguration.AddisonPasswort)
    {
    }
}
