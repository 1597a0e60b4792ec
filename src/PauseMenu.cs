using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    /// <summary>
    /// Opened over the game on Start or when a pad is pulled: Resume, Options or Quit.
    /// </summary>
    class PauseMenu : Menu
    {
        PlayerIndex pad;
        SpriteManager cm;
        MainGameplayScreen game;
        bool playerLeft;

        public PauseMenu(string title, Vector2 titlePosition, Texture2D background, PlayerIndex pad, SpriteManager cm, MainGameplayScreen game, bool playerLeft)
            : base(title, titlePosition, background)
        {
            this.pad = pad;
            this.cm = cm;
            this.game = game;
            this.playerLeft = playerLeft;
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);

            MenuEntry resume = new MenuEntry("Resume", new Vector2(640, 300), null, cm);
            resume.Accepted += new EventHandler<PlayerIndexEventArgs>(Resume_Accepted);

            MenuEntry options = new MenuEntry("Options", new Vector2(640, 350), null, cm);
            options.Accepted += new EventHandler<PlayerIndexEventArgs>(Options_Accepted);

            MenuEntry quit = new MenuEntry("Quit", new Vector2(640, 400), null, cm);
            quit.Accepted += new EventHandler<PlayerIndexEventArgs>(Quit_Accepted);

            MenuEntries.Add(resume);
            MenuEntries.Add(options);
            MenuEntries.Add(quit);

            if (playerLeft)
            {
                MenuEntries.Add(new TextEntry("Player " + ((int)pad + 1) + "'s controller was disconnected", new Vector2(640, 220), cm));
            }
        }

        void Resume_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ExitScreen();
        }

        void Options_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.AddScreen(new Options("Options", new Vector2(640, 100), BackgroundImage));
        }

        void Quit_Accepted(object sender, PlayerIndexEventArgs e)
        {
            // Leaves this menu and the game screen, back to the main menu.
            cm.hideManager();
            ScreenManager.ExitScreen(2);
        }
    }
}
