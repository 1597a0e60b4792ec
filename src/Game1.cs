/*
 * Sets up the 1280x720 game and wires the screen, input and audio managers and two particle
 * systems in as components and services before any screen runs. Initialize seeds the static
 * high-score tables that screens read directly. LoadContent loads shared assets and pushes the
 * splash screen as the first screen. Update and Draw add nothing beyond a clear color, so the
 * components drive each frame.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Storage;

namespace NorveTia
{
    public class Game1 : Microsoft.Xna.Framework.Game   
    {
        GraphicsDeviceManager graphics;
        GamerServicesComponent gamerService;
        ScreenManager screenManager;
        SpriteManager spriteManager;
        InputManager inputManager;
        AudioManager audioManager;
        ExplosionParticleSystem explosion;
        ExplosionSmokeParticleSystem smoke;

        Texture2D BackgroundImage;
        public static StorageDevice StorageDevice = null;

        /// <summary>
        /// Static so that screens can read and write the table without a reference to the game;
        /// index 0 is the top row.
        /// </summary>
        public static List<int> HighScores;
        public static List<string> HighScoreNames;
        public static int newHighScore;
        public static bool isSaving;
        public static int LastLevelUnlocked;


        public static int Difficulty = 0;


        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            gamerService = new GamerServicesComponent(this);

            Content.RootDirectory = "Content";
            
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            screenManager = new ScreenManager(this);
            spriteManager = new SpriteManager(this);
            inputManager = new InputManager(this);
            audioManager = new AudioManager(this);

            Components.Add(screenManager);
            Services.AddService(typeof(ScreenManager), screenManager);
            Components.Add(inputManager);
            Services.AddService(typeof(InputManager), inputManager);
            Components.Add(audioManager);
            Services.AddService(typeof(AudioManager), audioManager);
            // The second argument sets how many simultaneous bursts each pool holds. Pool size is
            // this count times the system's maxNumParticles. The smoke constructor registers
            // itself as a service, which is how GameOverScreen finds it.
            explosion = new ExplosionParticleSystem(this, 1);
            Components.Add(explosion);
            smoke = new ExplosionSmokeParticleSystem(this, 2);
            Components.Add(smoke);
            Components.Add(gamerService);
        }
        protected override void Initialize()
        {
            // In XNA, base.Initialize also calls LoadContent, so the splash screen is queued
            // before these tables exist. They only need to exist before a screen reads them.
            base.Initialize();
            HighScores = new List<int>();
            HighScoreNames = new List<string>();
            // Seeds five slots with zero scores and placeholder names. ShowHighScoreScreen indexes
            // 0 to 4 directly, so both lists must keep at least five entries.
            for (int i = 0; i < 5; i++)
            {
                HighScores.Add(0);
                HighScoreNames.Add("AAAAA");
            }
            newHighScore = 1;   // no new high scores yet
            LastLevelUnlocked = 1;  // default for starting game
        }
        protected override void LoadContent()
        {
            audioManager.LoadContent(Content);
            spriteManager.LoadContent(Content);
            BackgroundImage = Content.Load<Texture2D>("Textures/PauseMenu");
            // Pushes the first screen onto the stack, using the pause-menu texture loaded just
            // above as its background.
            screenManager.AddScreen(new SplashScreen("Textures/Logo", 14, Color.White, BackgroundImage));
        }

        protected override void UnloadContent()
        {
       
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }


        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            base.Draw(gameTime);
        }

        protected override void OnExiting(object sender, EventArgs args)
        {
            base.OnExiting(sender, args);
        }

    }
}
