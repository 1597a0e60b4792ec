/*
 * Displays the five-entry high-score table held in Game1's static lists, with a single Back entry
 * that calls ExitScreen. LoadContent must run before Draw because it loads the font that Draw
 * uses.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace NorveTia
{
    class ShowHighScoreScreen : Menu
    {
        SpriteFont font;
        public ShowHighScoreScreen(string title, Vector2 titlePosition, Texture2D backgroundImage)
            : base(title, titlePosition, backgroundImage)
        {
        }
        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);
            SpriteManager SpriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/Kootenay");
            // This is the screen's only menu entry; accepting it runs Back_Accepted.
            MenuEntry Unlock = new MenuEntry("Back", new Vector2(200f, 600f), null, SpriteManager);
            Unlock.Accepted += new EventHandler<PlayerIndexEventArgs>(Back_Accepted);
            MenuEntries.Add(Unlock);
        }
        void Back_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ExitScreen();
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);
            spriteBatch.DrawString(font, "High Scores", new Vector2(560, 100), Color.Yellow);
            // One row per table entry, highest first, name beside its score.
            for (int i = 0; i < 5; i++)
            {
                // Rows are 60 pixels apart from y 200, so the fifth row sits at y 440. Names go at
                // x 440 and scores at x 760, and both lists must already hold five entries.
                spriteBatch.DrawString(font, (i + 1) + ". " + Game1.HighScoreNames[i], new Vector2(440, 200 + 60 * i), Color.Yellow);
                spriteBatch.DrawString(font, Game1.HighScores[i].ToString(), new Vector2(760, 200 + 60 * i), Color.Yellow);
            }
        }
    }
}
