/*
 * Shows the end-of-game victory screen: a menu with a single Done entry, a growing VICTORY!
 * caption, and random explosions with screen shake. LoadContent fetches the particle systems and
 * audio from the game services, so it must run before Update, which uses them. Accepting Done
 * restarts the music, calls ExitScreen and pushes either the high-score entry screen or the
 * high-score table.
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
    class GameOverScreen : Menu
    {
        ExplosionParticleSystem fire;
        ExplosionSmokeParticleSystem smoke;
        AudioManager audio;
        Boolean NewScore;
        Texture2D HighScoreBack;
        Random random = new Random();

        /// <summary>
        /// This is the caption's text scale. Update grows it by 0.005 per frame from 3 up to 5,
        /// which takes about 400 updates.
        /// </summary>
        float VictoryScale = 3.0f;

        public GameOverScreen(Vector2 titleLocation, Texture2D background, Boolean newScore, Texture2D highScoreBackground)
            : base("Game Over", titleLocation, background)
        {
            this.NewScore = newScore;
            this.HighScoreBack = highScoreBackground;
        }


        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);
            SpriteManager SpriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));
            fire = (ExplosionParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionParticleSystem));
            smoke = (ExplosionSmokeParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionSmokeParticleSystem));
            audio = (AudioManager)ScreenManager.Game.Services.GetService(typeof(AudioManager));
            //MenuItems
            MenuEntry Done = new MenuEntry("Done", new Vector2(100f, 620f), null, SpriteManager);
            Done.Accepted += new EventHandler<PlayerIndexEventArgs>(Done_Accepted);
            MenuEntries.Add(Done);

        }

        private void Done_Accepted(object sender, PlayerIndexEventArgs e)
        {
            audio.playMusic("Tiberium Sun");
            ScreenManager.ExitScreen();
            // NewScore is fixed at construction. It decides whether the player first enters a name
            // or goes straight to the table.
            if (NewScore)
            {
                ScreenManager.AddScreen(new EnterHighScoreScreen("", Vector2.Zero, HighScoreBack));
            }
            else
            {
                ScreenManager.AddScreen(new ShowHighScoreScreen("", Vector2.Zero, HighScoreBack));
            }
        }

        public override void Update(GameTime gameTime)
        {
            if (VictoryScale < 5.0f)
            {
                VictoryScale += 0.005f;
            }

            // A burst fires on a frame whose total elapsed time, truncated to whole milliseconds,
            // is an exact multiple of 500, for example 1500 ms.
            if((int)gameTime.TotalGameTime.TotalMilliseconds % 500 == 0)
            {
                // Picks a random point anywhere in the 1280x720 back buffer; the upper bound of
                // Next is exclusive.
                Vector2 where = new Vector2((float)random.Next(1280), (float)random.Next(720));
                // The full-circle angle range spreads the burst in every direction. Fire and smoke
                // share one point, so the two bursts overlap.
                this.fire.AddParticles(where, 0, MathHelper.TwoPi, 0.6f, 1.0f);
                this.smoke.AddParticles(where, 0, MathHelper.TwoPi, 0.8f, 1.2f);
                audio.playTrack("explosion");
                // Sets ScreenManager.QuakeTime to 20 on each burst.
                ScreenManager.QuakeTime = 20;
            }

            base.Update(gameTime);
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            SpriteManager SpriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));
            base.Draw(spriteBatch, gameTime);
            // Origin (56, 20) is the pivot for scaling, so the caption grows around a point near
            // (640, 400) rather than from its top-left corner.
            spriteBatch.DrawString(SpriteManager.scoreFont, "VICTORY!", new Vector2(640f, 400f), Color.White, 0, new Vector2(56f, 20f), VictoryScale, SpriteEffects.None, 0f);
        }
    }
}
