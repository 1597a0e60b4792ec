/*
 * Defines TextEntry, a MenuEntry built only from text and a position.
 */
namespace NorveTia
{
    class TextEntry : MenuEntry
    {
        public TextEntry(string Text, Microsoft.Xna.Framework.Vector2 Coordinates, SpriteManager manager)
            : base(Text, Coordinates, null, manager)
        {



        }
    }
}
