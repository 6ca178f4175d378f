/*
 * Addison connection class that adds nothing to Connect; either constructor opens the connection
 * immediately.
 */
namespace Ralvitix.LogikCS.Addison;

public class Adressen : Connect
{
    public Adressen() : base()
    {
    }

    public Adressen(Ralvitix.ModelsCS.ImportKonfiguration config) : base(config.GlobalKonfiguration.AddisonUser, config.GlobalKonfiguration.AddisonPasswort)
    {
    }	
}
