using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    /// <summary>
    /// Opened once every player is dead: retry the level from its start, or quit.
    /// </summary>
    class DeathMenu : Menu
    {
        SpriteManager cm;
        MainGameplayScreen game;

        public DeathMenu(string title, Vector2 titlePosition, Texture2D background, SpriteManager cm, MainGameplayScreen game)
            : base(title, titlePosition, background)
        {
            this.cm = cm;
            this.game = game;
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);

            MenuEntry retry = new MenuEntry("Retry Level", new Vector2(640, 300), null, cm);
            retry.Accepted += new EventHandler<PlayerIndexEventArgs>(Retry_Accepted);

            MenuEntry quit = new MenuEntry("Quit", new Vector2(640, 350), null, cm);
            quit.Accepted += new EventHandler<PlayerIndexEventArgs>(Quit_Accepted);

            MenuEntries.Add(retry);
            MenuEntries.Add(quit);
        }

        void Retry_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ExitScreen();
            // loadLevel counts every load, so the count goes back one for the same level; the
            // restart gives the players the stats they had when the level began.
            game.killCount = 0;
            game.levelCount--;
            cm.unhideManger(game.NumberOfPlayers);
            game.loadLevel(ScreenManager.Game.Content, true);
        }

        void Quit_Accepted(object sender, PlayerIndexEventArgs e)
        {
            cm.hideManager();
            ScreenManager.ExitScreen(2);
        }
    }
}
