using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    /// <summary>
    /// Lists the unlocked levels; choosing one goes through the difficulty choice and starts it.
    /// </summary>
    class LoadLevelMenu : Menu
    {
        public LoadLevelMenu(Texture2D background)
            : base("Level Select", new Vector2(640, 100), background)
        {
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);
            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));

            // Five levels a row; the entry index is the level's GameLevels value.
            int levels = Math.Min(Game1.LastLevelUnlocked, Enum.GetValues(typeof(GameLevels)).Length);
            for (int i = 0; i < levels; i++)
            {
                MenuEntry level = new MenuEntry("Level " + (i + 1), new Vector2(300 + 170 * (i % 5), 200 + 70 * (i / 5)), null, spriteManager);
                level.Accepted += new EventHandler<PlayerIndexEventArgs>(Level_Accepted);
                MenuEntries.Add(level);
            }

            MenuEntry back = new MenuEntry("Back", new Vector2(100, 620), null, spriteManager);
            back.Accepted += new EventHandler<PlayerIndexEventArgs>(Back_Accepted);
            MenuEntries.Add(back);
        }

        void Level_Accepted(object sender, PlayerIndexEventArgs e)
        {
            InputManager inputManager = (InputManager)ScreenManager.Game.Services.GetService(typeof(InputManager));
            // A chosen level is played by the pad that chose it, as in Single Player.
            inputManager.NumberOfPlayers = 1;
            ScreenManager.AddScreen(new DifficultyMenu(e.PlayerIndex, (GameLevels)MenuEntries.IndexOf((MenuEntry)sender)));
        }

        void Back_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ExitScreen();
        }
    }
}
