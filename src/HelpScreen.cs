using System;
using Microsoft.Xna.Framework;

namespace NorveTia
{
    /// <summary>
    /// A titled page of text with a Back entry; this one explains the controls.
    /// </summary>
    class HelpScreen : Menu
    {
        string[] Lines;

        public HelpScreen(Vector2 titlePosition)
            : this("Help", titlePosition, new string[] {
                "Left stick: drive forward and back, turn the hull",
                "Right stick: turn the turret",
                "Right trigger: fire the main gun",
                "Left trigger: fire the secondary weapon",
                "Start: pause",
                "Pickups: health and armor restore or raise your maximum;",
                "weapon pickups give a double barrel or sniper main gun,",
                "or a minigun, rocket launcher or flamethrower secondary weapon" })
        {
        }

        protected HelpScreen(string title, Vector2 titlePosition, string[] lines)
            : base(title, titlePosition, null)
        {
            Lines = lines;
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);
            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));

            // Back comes first, because the menu starts on its first entry and never selects the
            // text lines.
            MenuEntry back = new MenuEntry("Back", new Vector2(100, 620), null, spriteManager);
            back.Accepted += new EventHandler<PlayerIndexEventArgs>(Back_Accepted);
            MenuEntries.Add(back);

            for (int i = 0; i < Lines.Length; i++)
            {
                MenuEntries.Add(new TextEntry(Lines[i], new Vector2(640, 200 + 45 * i), spriteManager));
            }
        }

        void Back_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ExitScreen();
        }
    }
}
