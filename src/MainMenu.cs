/*
 * Builds the title screen's seven menu entries and wires each entry's Accepted event to a handler
 * that either adds the next screen to the ScreenManager or quits the game. LoadContent must run
 * before any entry exists, and it also loads the level-select background into a field so
 * LevelSelect_Accepted can reuse it. The two play handlers look up the InputManager in the game
 * services and set its player count before opening DifficultyMenu. Single player passes the index
 * of the controller that accepted. Cooperative passes the set of gamepads connected at that
 * moment.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NorveTia
{
    /// <summary>
    /// The main menu screen of the game.
    /// </summary>
    class MainMenu : Menu
    {
        //this variable will store the background image for the LoadLevelMenu screen.
        //It makes sense to store this in the MainMenu rather than reload it every
        //time we enter the LoadLevelMenu screen, after all its just the main menu.
        Texture2D loadLevelBackground;

        public MainMenu(String title, Vector2 titlePosition, Texture2D backgroundImage)
            : base(title, titlePosition, backgroundImage)
        {
        }

        /// <summary>
        /// Sets one player and passes only the index of the controller that accepted the entry, so
        /// DifficultyMenu is tied to that single pad.
        /// </summary>
        void SinglePlayer_Accepted(object sender, PlayerIndexEventArgs e)
        {
            InputManager inputManager = (InputManager)ScreenManager.Game.Services.GetService(
                    typeof(InputManager));
            inputManager.NumberOfPlayers = 1;
            ScreenManager.AddScreen(new DifficultyMenu(e.PlayerIndex));
        }

        void MultiPlayer_Accepted(object sender, PlayerIndexEventArgs e)
        {
            //check which controllers are plugged in first.  Only use the ones that are plugged in
            bool[] controllersPresent = new bool[4];
            int numControllersPresent = 0;
            // Polls the four XNA player indices by casting 0 to 3 to PlayerIndex; for example,
            // pads in slots one and three give {true, false, true, false} and a count of 2, while
            // no pads at all give an all-false array and a count of 0.
            for (int i = 0; i < 4; i++)
            {
                if (GamePad.GetState((PlayerIndex) i).IsConnected)
                {
                    controllersPresent[i] = true;
                    numControllersPresent++;
                }
                else
                {
                    controllersPresent[i] = false;
                }
            }
            InputManager inputManager = (InputManager)ScreenManager.Game.Services.GetService(
                    typeof(InputManager));
            // The count is stored in the service before the screen is added, so the new screen
            // reads the cooperative total.
            inputManager.NumberOfPlayers = numControllersPresent;

            // This DifficultyMenu overload receives per-slot flags instead of a single player
            // index.
            ScreenManager.AddScreen(new DifficultyMenu(controllersPresent));
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            // The base call runs before the lines below, which read the ScreenManager property
            // rather than the screenManager parameter.
            base.LoadContent(screenManager);
            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(
                    typeof(SpriteManager));

            // Loaded once here and kept in the field, so every visit to level select reuses the
            // same texture.
            loadLevelBackground = ScreenManager.Game.Content.Load<Texture2D>("Textures/PauseMenu");

            // Positions are fixed screen coordinates that step 45 pixels down from 280 to 550,
            // with a small x shift per label.
            MenuEntry singlePlayer = new MenuEntry("Single Player", new Vector2(925, 280), null,
                spriteManager);
            singlePlayer.Accepted += new EventHandler<PlayerIndexEventArgs>(SinglePlayer_Accepted);

            MenuEntry multiPlayer = new MenuEntry("Cooperative", new Vector2(920, 325), null,
                spriteManager);
            multiPlayer.Accepted += new EventHandler<PlayerIndexEventArgs>(MultiPlayer_Accepted);

            MenuEntry loadLevel = new MenuEntry("Level Select", new Vector2(930, 370), null,
                spriteManager);
            loadLevel.Accepted += new EventHandler<PlayerIndexEventArgs>(LevelSelect_Accepted);

            MenuEntry highScores = new MenuEntry("High Scores", new Vector2(935, 415), null,
                spriteManager);
            highScores.Accepted += new EventHandler<PlayerIndexEventArgs>(HighScores_Accepted);

            MenuEntry help = new MenuEntry("Help", new Vector2(930, 460), null,
                spriteManager);
            help.Accepted += new EventHandler<PlayerIndexEventArgs>(Help_Accepted);

            MenuEntry credits = new MenuEntry("Credits", new Vector2(935, 505), null, 
                spriteManager);
            credits.Accepted += new EventHandler<PlayerIndexEventArgs>(Credits_Accepted);

            MenuEntry exit = new MenuEntry("Exit", new Vector2(940, 550), null,
                spriteManager);
            exit.Accepted += new EventHandler<PlayerIndexEventArgs>(Quit_Selected);            
            
            // The order of these adds sets the order of the entries in the menu list.
            MenuEntries.Add(singlePlayer);
            MenuEntries.Add(multiPlayer);
            MenuEntries.Add(loadLevel);
            MenuEntries.Add(highScores);
            MenuEntries.Add(help);
            MenuEntries.Add(credits);
            MenuEntries.Add(exit);
        }

        void HighScores_Accepted(object sender, PlayerIndexEventArgs e)
        {
            Texture2D backgroundTexture = ScreenManager.Game.Content.Load<Texture2D>(
                "Textures/EnterHighScoreBackground");
            // Unlike the level-select background, this texture is requested through Content each
            // time the entry is accepted.
            ScreenManager.AddScreen(new ShowHighScoreScreen("", Vector2.Zero, backgroundTexture));
        }

        void LevelSelect_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new LoadLevelMenu(loadLevelBackground));
        }

        void Credits_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new CreditsScreen(new Vector2(640, 100)));
        }

        void Help_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new HelpScreen(
                new Vector2(640, 100)));
        }

        /// <summary>
        /// Quitting goes straight to the ScreenManager and does not show a confirmation screen
        /// first.
        /// </summary>
        void Quit_Selected(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.QuitGame();
        }

        
    }
}
