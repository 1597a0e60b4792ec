/*
 * Base screen type: LoadContent hands it the ScreenManager, which must happen before anything
 * reads that field. Update forwards to HandleInput only while HasFocus, and Draw stretches any
 * BackgroundImage over a fixed 1280x720 area.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    class Screen
    {
        public Texture2D BackgroundImage;

        public ScreenManager ScreenManager;

        /// <summary>
        /// Starts true, so a new screen takes input from its first update.
        /// </summary>
        public bool HasFocus = true;

        public Screen(Texture2D Background)
        {
            BackgroundImage = Background;

        }
        public virtual void LoadContent(ScreenManager screenManager)
        {
            ScreenManager = screenManager;
        }
        public virtual void UnloadContent()
        {
        }
        public virtual void Update(GameTime gameTime)
        {
            if (HasFocus)
                HandleInput();
        }
        public virtual void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            if (BackgroundImage != null)
            {
                spriteBatch.Draw(BackgroundImage, new Rectangle(0, 0, 1280, 720), Color.White);
            }
        }

        public virtual void HandleInput()
        {
        }


    }
}
