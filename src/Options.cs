/*
 * Builds an options menu for music and sound-effect volume. LoadContent reads the current levels
 * from AudioManager into two selectors with choices 0 to 10. It also adds labels and a Back entry,
 * and wires each entry's Accepted event. The handlers write the chosen index back to AudioManager
 * or close the screen.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;


namespace NorveTia
{
    class Options : Menu
    {
        AudioManager audioManager;

        public Options(string Title, Vector2 titlePosition, Texture2D background)
            : base(Title, titlePosition, background)
        {

        }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);

                   
          
            audioManager = (AudioManager)ScreenManager.Game.Services.GetService(typeof(AudioManager));
            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));
            IList<string> list = new List<string>();

            MenuEntry back = new MenuEntry("Back", new Vector2(100.0f, 620.0f), null, spriteManager);
            back.Accepted += new EventHandler<PlayerIndexEventArgs>(Back_Accepted);

            TextEntry MusicVolumeText = new TextEntry("Music Volume", new Vector2(300.0f, 200.0f), spriteManager);
            // There are eleven choices, 0 to 10, and each choice's index equals its number, so a
            // selector's DrawIndex can be stored directly as the volume level.
            list.Add("0");
            list.Add("1");
            list.Add("2");
            list.Add("3");
            list.Add("4");
            list.Add("5");
            list.Add("6");
            list.Add("7");
            list.Add("8");
            list.Add("9");
            list.Add("10");
            MultiEntry musicVolume = new MultiEntry("?", new Vector2(500.0f, 200.0f), spriteManager, list);
            musicVolume.Accepted += new EventHandler<PlayerIndexEventArgs>(musicVolume_Accepted);



            TextEntry SoundEffectVolumeText = new TextEntry("Sound Effect Volume", new Vector2(300.0f, 250.0f), spriteManager);
            MultiEntry soundEffectVolume = new MultiEntry("?", new Vector2(500.0f, 250.0f), spriteManager, list);
            soundEffectVolume.Accepted += new EventHandler<PlayerIndexEventArgs>(soundEffectVolume_Accepted);

            
            list.Clear();

            // Each selector starts on the stored volume level.
            musicVolume.DrawIndex = AudioManager.MusicVolume;
            soundEffectVolume.DrawIndex = AudioManager.SoundEffectVolume;

            

            // The order of adds matters: the handlers find the music selector at MenuEntries[0]
            // and the sound-effect selector at MenuEntries[1].
            MenuEntries.Add(musicVolume);
            MenuEntries.Add(soundEffectVolume);

            MenuEntries.Add(MusicVolumeText);
            MenuEntries.Add(SoundEffectVolumeText);

            MenuEntries.Add(back);

        }

        void soundEffectVolume_Accepted(object sender, PlayerIndexEventArgs e)
        {

            // Entry 1 is the sound-effect selector added in LoadContent; its index becomes the new
            // level.
            MultiEntry musicVolume = (MultiEntry)MenuEntries[1];

            AudioManager.SoundEffectVolume = musicVolume.DrawIndex;
        }

        void musicVolume_Accepted(object sender, PlayerIndexEventArgs e)
        {
            

            // Entry 0 is the music selector; its index, 0 to 10, becomes the music level.
            MultiEntry musicVolume = (MultiEntry)MenuEntries[0];

            

            AudioManager.MusicVolume = musicVolume.DrawIndex;
           

        
        }

      

        void Back_Accepted(object sender, PlayerIndexEventArgs e)
        {

            ScreenManager.ExitScreen();
        }


    }
}
