// Stands in for the designer resources of Ralvitix.LogikCS (Resources.resx is not in the source): the letterhead image is a blank placeholder.
namespace Ralvitix.LogikCS.Properties
{
    internal static class Resources
    {
        /// <summary>Briefpapier A4 quer (842 x 595 pt); hier ein leeres Bild. System.Drawing: nur unter Windows.</summary>
        internal static System.Drawing.Image ZALLABEX_A4_Landscape => new System.Drawing.Bitmap(842, 595);
    }
}
