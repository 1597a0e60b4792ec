using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace NorveTia
{
    /// <summary>
    /// A menu entry that steps through a list of values; each accept shows the next one.
    /// </summary>
    class MultiEntry : MenuEntry
    {
        IList<string> Items;

        /// <summary>
        /// Index of the item shown.
        /// </summary>
        public int DrawIndex;

        public MultiEntry(string text, Vector2 Coordinates, SpriteManager manager, IList<string> items)
            : base(text, Coordinates, null, manager)
        {
            // A copy, because the caller may reuse or clear its list.
            Items = new List<string>(items);
        }

        protected internal override void OnSelectEntry(PlayerIndex playerIndex)
        {
            // The index moves before the handlers run, so they read the new value.
            DrawIndex = (DrawIndex + 1) % Items.Count;
            base.OnSelectEntry(playerIndex);
        }

        public override void Update()
        {
            Display = Items[DrawIndex];
            base.Update();
        }
    }
}
