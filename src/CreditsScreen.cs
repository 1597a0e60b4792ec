using Microsoft.Xna.Framework;

namespace NorveTia
{
    /// <summary>
    /// The credits page.
    /// </summary>
    class CreditsScreen : HelpScreen
    {
        public CreditsScreen(Vector2 titlePosition)
            : base("Credits", titlePosition, new string[] {
                "NorveTia",
                "A top-down tank shooter for one to four players" })
        {
        }
    }
}
