/*
 * Connect subclass with no members of its own; constructing it opens the Addison connection or
 * throws.
 */
namespace Ralvitix.LogikCS.Addison;

public class Berichte : Connect
{
    public Berichte()
    {
    }

    public Berichte(Ralvitix.ModelsCS.ImportKonfiguration config) : base(config.GlobalKonfiguration.AddisonUser, config.GlobalKonfiguration.AddisonPasswort)
    {
    }
}
