/*
 * Keeps an ordered list of screens, updating and drawing every one each frame in list order, with
 * the last one as the top. AddScreen and ExitScreen move focus between top screens. Each frame's
 * screens are drawn into an off-screen render target, then that image is drawn once through the
 * ScreenQuake effect with QuakeTime as its Time parameter. LoadContent must run before Draw,
 * because it creates the sprite batch, effect and render target.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    class ScreenManager : DrawableGameComponent
    {
        public IList<Screen> Screens = new List<Screen>();
        public SpriteBatch spriteBatch;
        public SpriteFont spriteFont;
        Effect ScreenQuake;
        RenderTarget2D renderTarget;
        Texture2D resolveTarget;

        /// <summary>
        /// Drops by one per Update and is then capped at 40: set to 100, the next Update leaves 40,
        /// and it reaches 0 forty updates later.
        /// </summary>
        public int QuakeTime;

        public ScreenManager(Game game) : base(game)
        {

        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(Game.GraphicsDevice);
            spriteFont = Game.Content.Load<SpriteFont>("Fonts/Kootenay");

            ScreenQuake = Game.Content.Load<Effect>("Effects/ScreenQuake");
            // Sized to the viewport at load time, with one level, in the back buffer's format.
            renderTarget = new RenderTarget2D(Game.GraphicsDevice, 
                Game.GraphicsDevice.Viewport.Width,
                Game.GraphicsDevice.Viewport.Height, 
                1, 
                Game.GraphicsDevice.PresentationParameters.BackBufferFormat
                );
        }

        protected override void UnloadContent()
        {
            renderTarget.Dispose();
            base.UnloadContent();
        }

        public override void Update(GameTime gameTime)
        {
            for (int i = 0; i < Screens.Count; i++)
            {
                Screens[i].Update(gameTime);
            }

            base.Update(gameTime);

            if (QuakeTime > 0)
            {
                QuakeTime--;
            }
            // The cap is applied after the decrement, so it also limits values set between
            // updates.
            if (QuakeTime > 40)
            {
                QuakeTime = 40;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            // Everything the screens draw goes into renderTarget rather than the back buffer.
            Game.GraphicsDevice.SetRenderTarget(0, renderTarget);
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);

            Game.GraphicsDevice.SamplerStates[0].AddressU = TextureAddressMode.Wrap;
            Game.GraphicsDevice.SamplerStates[0].AddressV = TextureAddressMode.Wrap;

            for (int i = 0; i < Screens.Count; i++)
            {
                Screens[i].Draw(spriteBatch, gameTime);
            }

            spriteBatch.End();
            base.Draw(gameTime);
            // The target is unbound before GetTexture so the texture can be read this frame.
            Game.GraphicsDevice.SetRenderTarget(0, null);
            resolveTarget = renderTarget.GetTexture();
            ScreenQuake.Parameters["Time"].SetValue(QuakeTime);
            spriteBatch.Begin(SpriteBlendMode.None, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            ScreenQuake.Begin();
            ScreenQuake.CurrentTechnique.Passes[0].Begin();
            // The destination is a fixed 1280 by 720 rectangle, whatever the viewport size.
            spriteBatch.Draw(resolveTarget, new Rectangle(0, 0, 1280, 720), Color.White);
            ScreenQuake.CurrentTechnique.Passes[0].End();
            ScreenQuake.End();
            spriteBatch.End();


        }

        /// <summary>
        /// The new screen's HasFocus is not set here; only the previous top loses focus.
        /// </summary>
        public void AddScreen(Screen newScreen)
        {
            if (Screens.Count > 0)
            {
                Screens[Screens.Count - 1].HasFocus = false;
            }
            Screens.Add(newScreen);
            Screens[Screens.Count - 1].LoadContent(this);
        }

        /// <summary>
        /// Removes the top screen if there is one and gives focus to the screen beneath it.
        /// </summary>
        public void ExitScreen()
        {
            if (Screens.Count > 0)
            {
                Screens.RemoveAt(Screens.Count - 1);
            }
            if (Screens.Count > 0)
            {
                Screens[Screens.Count - 1].HasFocus = true;
            }
        }
        /// <summary>
        /// Zero or a negative count removes nothing; a count above the list size empties it.
        /// </summary>
        public void ExitScreen(int ExitScreens)
        {
            for (int i = 0; i < ExitScreens; i++)
            {
                ExitScreen();
            }
        }

        /// <summary>
        /// Screens are unloaded but stay in the list.
        /// </summary>
        public void QuitGame()
        {
            for (int i = 0; i < Screens.Count; i++)
            {
                Screens[i].UnloadContent();
            }
            Game.Exit();
        }
    }
}
