/*
 * A menu item that draws as text when it has no texture and as an image otherwise, highlighting
 * itself while Selected. Update eases Scale toward 1.5 when selected and back toward 1 when not.
 * OnSelectEntry raises Accepted, which screens hook to react to the choice.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    class MenuEntry : Sprite
    {
        public string Display;
        public bool Selected;
        public event EventHandler<PlayerIndexEventArgs> Accepted;
        /// <summary>
        /// Raises Accepted with the index of the choosing player; with no handlers attached,
        /// nothing happens.
        /// </summary>
        protected internal virtual void OnSelectEntry(PlayerIndex playerIndex)
        {
            if (null != Accepted)
            {
                Accepted(this, new PlayerIndexEventArgs(playerIndex));
            }

        }

        /// <summary>
        /// Origin is half an estimated text width at 10 units per character, and 5 down. Integer
        /// math means "Done" gives (20, 5).
        /// </summary>
        public MenuEntry(string text, Vector2 Coordinates, Texture2D Image, SpriteManager Manager)
            : base(Manager, Image, Coordinates, 0f, new Vector2(10*text.Length/2,5), 1f)
        {
            Display = text;
        }
        public MenuEntry(string text, Vector2 Coordinates, Texture2D Image, SpriteManager Manager, float rotation, float scale)
            : base(Manager, Image, Coordinates, rotation, new Vector2(10*text.Length/2,5), scale)
        {
            Display = text;
        }
        public override void Update()
        {
            if (mSpriteTexture == null)
            {
                // Scale steps by 0.1 per update, so it goes from 1 to about 1.5 in five updates
                // and back in five.
                if (Selected)
                {
                    color = Color.Yellow;
                    if (Scale < 1.5f)
                        Scale += 0.1f;
                }
                else
                {
                    color = Color.White;
                    if (Scale > 1f)
                        Scale -= 0.1f;
                }
            }
            else // if there is a texture, display it too.
            {
                // This branch differs from the text branch only in using gold rather than yellow
                // for the highlight.
                if (Selected)
                {
                    color = Color.Gold;
                    if (Scale < 1.5f)
                        Scale += 0.1f;
                }
                else
                {
                    color = Color.White;
                    if (Scale > 1f)
                        Scale -= 0.1f;
                }
            }
        }

        /// <summary>
        /// Font is used only for text entries and is ignored when a texture is present.
        /// </summary>
        public virtual void Draw(SpriteBatch spriteBatch, SpriteFont Font)
        {
            if (mSpriteTexture == null)
                spriteBatch.DrawString(Font, Display, Position, color, Rotation, Origin, Scale, SpriteEffects.None, 0f);            
            else
                spriteBatch.Draw(mSpriteTexture, Position, null, color, Rotation, Origin, Scale, SpriteEffects.None, 0f);          
        }
    }
}
