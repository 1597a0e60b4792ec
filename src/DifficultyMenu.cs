using System;
using Microsoft.Xna.Framework;

namespace NorveTia
{
    /// <summary>
    /// Chooses the difficulty, then starts the game for one pad or for every connected pad.
    /// </summary>
    class DifficultyMenu : Menu
    {
        PlayerIndex playerIndex;
        bool[] padsPresent;

        // The level to start on, and how many menus to leave when the game starts: Level Select
        // sits between the main menu and this one.
        GameLevels startLevel = GameLevels.Level1;
        int menusToExit = 1;

        public DifficultyMenu(PlayerIndex playerIndex)
            : base("Select Difficulty", new Vector2(640, 200), null)
        {
            this.playerIndex = playerIndex;
        }

        public DifficultyMenu(bool[] padsPresent)
            : base("Select Difficulty", new Vector2(640, 200), null)
        {
            this.padsPresent = padsPresent;
        }

        public DifficultyMenu(PlayerIndex playerIndex, GameLevels level)
            : this(playerIndex)
        {
            startLevel = level;
            menusToExit = 2;
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);
            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));

            MenuEntry easy = new MenuEntry("Easy", new Vector2(640, 300), null, spriteManager);
            easy.Accepted += new EventHandler<PlayerIndexEventArgs>(Easy_Accepted);

            MenuEntry normal = new MenuEntry("Normal", new Vector2(640, 350), null, spriteManager);
            normal.Accepted += new EventHandler<PlayerIndexEventArgs>(Normal_Accepted);

            MenuEntry hard = new MenuEntry("Hard", new Vector2(640, 400), null, spriteManager);
            hard.Accepted += new EventHandler<PlayerIndexEventArgs>(Hard_Accepted);

            MenuEntry back = new MenuEntry("Back", new Vector2(640, 500), null, spriteManager);
            back.Accepted += new EventHandler<PlayerIndexEventArgs>(Back_Accepted);

            MenuEntries.Add(easy);
            MenuEntries.Add(normal);
            MenuEntries.Add(hard);
            MenuEntries.Add(back);
        }

        void Easy_Accepted(object sender, PlayerIndexEventArgs e)
        {
            StartGame(1);
        }

        void Normal_Accepted(object sender, PlayerIndexEventArgs e)
        {
            StartGame(2);
        }

        void Hard_Accepted(object sender, PlayerIndexEventArgs e)
        {
            StartGame(3);
        }

        void Back_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ExitScreen();
        }

        /// <summary>
        /// Leaves the menus above the main menu and starts the game with no background, so the
        /// sprites are not painted over.
        /// </summary>
        void StartGame(int difficulty)
        {
            Game1.Difficulty = difficulty;
            MainGameplayScreen game;
            if (padsPresent == null)
            {
                game = new MainGameplayScreen(null, playerIndex);
            }
            else
            {
                game = new MainGameplayScreen(null, padsPresent);
            }
            // loadLevel counts each load into levelCount, so a later start counts the levels
            // before it as played.
            game.currentLevel = startLevel;
            game.levelCount = (int)startLevel;
            ScreenManager.ExitScreen(menusToExit);
            ScreenManager.AddScreen(game);
        }
    }
}
