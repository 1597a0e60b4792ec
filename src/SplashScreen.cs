using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    /// <summary>
    /// Splash screen to present the intro to the game.
    /// </summary>
    class SplashScreen : Menu
    {
        #region members

        //a timer for the intro.
        private float Timer;

        //how long the timer will last.
        private float Life;

        //the texture to display.
        private string ImageAsset;

        //Audio engine
        AudioEngine audioEngine;
        /// <summary>
        /// The audio engine, wave bank and sound bank are created by this screen and used only for
        /// the intro cue.
        /// </summary>
        WaveBank waveBank;
        SoundBank soundBank;
        Cue soundCue;

        //color for text fading
        Color color;
        /// <summary>
        /// The device is cleared to this color before the image is drawn, so it shows through
        /// wherever the image is still transparent during the fade.
        /// </summary>
        Color clearColor;
        Texture2D SelectStorageBackground;

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public SplashScreen(string imageAsset, float timeInSeconds, Color deviceClearColor, Texture2D storageBackground)
            : base("Splash", new Vector2(0, -100), null)
        {

            ImageAsset = imageAsset;
            Life = timeInSeconds;
            // Alpha starts at zero, so the image begins fully transparent and fades in.
            color = new Color(1f, 1f, 1f, 0f);
            clearColor = deviceClearColor;
            SelectStorageBackground = storageBackground;
        }

        /// <summary>
        /// Loads the splash screen texture.
        /// </summary>
        public override void LoadContent(ScreenManager screenManager)
        {
            // The background is loaded here from the asset name, so the base constructor is passed
            // null.
            BackgroundImage = screenManager.Game.Content.Load<Texture2D>(ImageAsset);
            SpriteManager spriteManager = (SpriteManager)screenManager.Game.Services.GetService(typeof(SpriteManager));

            // The XACT files are loaded by path relative to the working directory rather than
            // through the content manager.
            audioEngine = new AudioEngine("Content/Audio/TankGameAudio.xgs");
            waveBank = new WaveBank(audioEngine, "Content/Audio/Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, "Content/Audio/Sound Bank.xsb");

            // The cue is fetched before any Continue can run, because Continue stops it.
            soundCue = soundBank.GetCue("Intro");

            //create the continue menuentry
            MenuEntry continueMenuEntry = new MenuEntry("Continue", new Vector2(0, -100), null, spriteManager);
            continueMenuEntry.Accepted += new EventHandler<PlayerIndexEventArgs>(Continue_Selected);

            MenuEntries.Add(continueMenuEntry);

            // The base load runs after the entry is added, so the menu sees the Continue entry.
            base.LoadContent(screenManager);

            // The music starts only after everything has loaded, so it lines up with the first
            // visible frame.
            soundCue.Play();

        }

        /// <summary>
        /// Updates the splash screen timer
        /// </summary>
        public override void Update(GameTime gameTime)
        {

            //calculate the timer based on elapsed time
            Timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

            // Scaling by 1.125 makes the fade finish at Life / 1.125; for a 9 second life, full
            // opacity is reached at 8 seconds and held for the last second.
            if ((Timer*1.125f) < Life)
            {

                color = new Color (1f, 1f, 1f, (Timer*1.125f)/Life);

            }
            else
            {
                color = Color.White;
            }
            
            //go to the storage selection screen
            if (Timer >= Life)
            {
                // Once the timer passes Life the screen moves on. The base update still runs on
                // this frame.
                Continue();
            }
            
            base.Update(gameTime);
        }

        /// <summary>
        /// Draws the Splash Screen
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The device is cleared each frame because the image is drawn partly transparent
            // during the fade.
            ScreenManager.Game.GraphicsDevice.Clear(clearColor);
            // The image is stretched to a fixed 1280 by 720 rectangle, whatever its own size.
            spriteBatch.Draw(BackgroundImage,
                             new Rectangle(0, 0, 1280, 720),
                             color);
        }

        /// <summary>
        /// Event handler for continue entry is selected.
        /// </summary>
        void Continue_Selected(object sender, PlayerIndexEventArgs e)
        {
            // continue to the storage selection screen
            Continue();
        }

        /// <summary>
        /// Call when the continue option is clicked.
        /// </summary>
        private void Continue()
        {
            AudioManager audioManager = (AudioManager)ScreenManager.Game.Services.GetService(typeof(AudioManager));
            // The intro cue is stopped immediately so it does not overlap the menu music started
            // below.
            soundCue.Stop(AudioStopOptions.Immediate);
            ScreenManager.ExitScreen();
            // The storage background passed into the constructor is handed on to the selection
            // screen.
            ScreenManager.AddScreen(new SelectStorageScreen("", new Vector2(640, 100), SelectStorageBackground));
            audioManager.playMusic("Tiberium Sun");

        }
    }
}
