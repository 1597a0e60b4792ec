/*
 * Shows a start-up screen that asks the player to pick a storage device or go on without saving.
 * Selecting a device opens the platform's device selector asynchronously, and a static callback
 * stores the result in Game1.StorageDevice and sets Game1.isSaving. If the selector opened, the
 * menu is replaced by a single Continue entry. Continue loads saved high scores, names and the
 * last unlocked level when saving is on, then opens the main menu. Continuing without saving turns
 * saving off and goes straight to the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using System.IO;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
namespace NorveTia
{
    class SelectStorageScreen : Menu
    {
        SpriteFont font;
        SpriteFont smallFont;
        private Texture2D mainMenuBackground;
        /// <summary>
        /// Static because the static GetStorageContainer sets it; nothing here resets it, so once
        /// true it stays true.
        /// </summary>
        private static bool selectionWorked = false;
        /// <summary>
        /// Set when the Continue entry replaces the first two; Draw then stops showing the
        /// instructions.
        /// </summary>
        private bool storageSelect = false;

        public SelectStorageScreen(string title, Vector2 titlePosition, Texture2D backgroundImage)
            : base(title, titlePosition, backgroundImage)
        {
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);
            font = this.ScreenManager.Game.Content.Load<SpriteFont>("Fonts/Kootenay");
            smallFont = this.ScreenManager.Game.Content.Load<SpriteFont>("Fonts/NoteFont");
            mainMenuBackground = screenManager.Game.Content.Load<Texture2D>("Textures/MainMenuBack");

            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));

            MenuEntry selectStorageDevice = new MenuEntry("Select Storage Device", new Vector2(615, 300), null, spriteManager);
            selectStorageDevice.Accepted += new EventHandler<PlayerIndexEventArgs>(Select_Accepted);

            MenuEntry noSave = new MenuEntry("Continue Without Saving", new Vector2 (585,375),null, spriteManager);
            noSave.Accepted += new EventHandler<PlayerIndexEventArgs>(NoSave_Accepted);

            MenuEntries.Add(selectStorageDevice);
            MenuEntries.Add(noSave);

        }

        void NoSave_Accepted(object sender, PlayerIndexEventArgs e)
        {
            
            Game1.isSaving = false;

            ScreenManager.ExitScreen();
            ScreenManager.AddScreen(new MainMenu("", new Vector2(1280 / 2, 100), mainMenuBackground));
        
        }



        void Select_Accepted(object sender, PlayerIndexEventArgs e)
        {

           // If a connected device is already held, GetStorageContainer returns without touching
           // selectionWorked.
           GetStorageContainer();
           

           // selectionWorked only records that the selector opened without an exception; the
           // chosen device arrives later through GetStorageCallback.
           if (selectionWorked)
           {
               

               SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));
               // Replaces both entries with a single Continue entry.
               MenuEntries.Clear();
               MenuEntry next = new MenuEntry("Continue", new Vector2(1280 / 2-25 ,300), null, spriteManager);
               next.Accepted += new EventHandler<PlayerIndexEventArgs>(Continue_Accepted);

               storageSelect = true;
               MenuEntries.Add(next);
           }
           

           
        }

        void Continue_Accepted(object sender, PlayerIndexEventArgs e)
        {

            
            // Scores are read only when the callback has turned saving on; otherwise Game1 keeps
            // the values it already holds.
            if (Game1.isSaving)
            {
                LoadHighScores();
            }
            
            
            ScreenManager.ExitScreen();
            ScreenManager.AddScreen(new MainMenu("", Vector2.Zero, mainMenuBackground));

        }

        
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            if (!storageSelect)
            {

                spriteBatch.DrawString(font, "This game saves data automatically" , new Vector2(400, 150), Color.Yellow);
                spriteBatch.DrawString(font, " Please select a storage device or choose to continue without saving", new Vector2(185, 200), Color.Yellow);
                spriteBatch.DrawString(smallFont, "Note: If the Xbox 360 Hard Drive is the only remaining device it will be selected automatically", new Vector2(200, 500), Color.Yellow);
            }
        }


        /// <summary>
        /// Gets a storage device if it is necessary
        /// </summary>
        private static void GetStorageContainer()
        {
            // If we already have a valid storage device, we have no work to do.
            if (Game1.StorageDevice != null && Game1.StorageDevice.IsConnected)
                return;

            try
            {

                // The selector call returns at once and delivers the choice to GetStorageCallback;
                // any exception is swallowed and leaves selectionWorked unchanged.
                Guide.BeginShowStorageDeviceSelector(GetStorageCallback, null);
                selectionWorked = true;

            }
            catch
            {

            }
            

        }

        /// <summary>
        /// Receives the storage device chosen in the selector
        /// </summary>
        private static void GetStorageCallback(IAsyncResult result)
        {
            // Every path that produces no device sets isSaving to false: a null result, an
            // unfinished result or a null device.
            if (result != null)
            {
                if (result.IsCompleted == true)
                {

                    Game1.StorageDevice = Guide.EndShowStorageDeviceSelector(result);
                    if (Game1.StorageDevice != null)
                    {
                        Game1.isSaving = true;

                    }
                    else
                        Game1.isSaving = false;
                }
                else
                {
                    Game1.isSaving = false;
                }
            }
            else
            {
                Game1.isSaving = false;
            }
        }


        public static void LoadHighScores()
        {


            // Only read when a connected storage device is available.
            if (Game1.StorageDevice != null && Game1.StorageDevice.IsConnected)
            {
                // All three files live in the "NorveTiaScores" container.
                using (StorageContainer container = Game1.StorageDevice.OpenContainer("NorveTiaScores"))
                {

                    // Each of the three files is optional; a missing file leaves the matching
                    // Game1 value as it was.
                    string filename1 = Path.Combine(container.Path, "highscores.xml");
                    string filename2 = Path.Combine(container.Path, "highscoresnames.xml");
                    string filename3 = Path.Combine(container.Path, "unlockedlevel.xml");

                    if (File.Exists(filename1))
                    {

                        // Open the file.
                        using (FileStream stream = File.Open(filename1, FileMode.Open))
                        {
                            // Read the data from the file.
                            XmlSerializer xmlSerializer = new XmlSerializer(typeof(List<int>));
                            // Replaces the whole list with the one read from the file rather than
                            // merging the two.
                            Game1.HighScores = (List<int>)xmlSerializer.Deserialize(stream);
                        }
                    }
                    if (File.Exists(filename2))
                    {

                        // Open the file.
                        using (FileStream stream = File.Open(filename2, FileMode.Open))
                        {
                            // Read the data from the file.
                            XmlSerializer xmlSerializer2 = new XmlSerializer(typeof(List<string>));
                            Game1.HighScoreNames = (List<string>)xmlSerializer2.Deserialize(stream);
                        }
                    }
                    if (File.Exists(filename3))
                    {
                        using (FileStream stream = File.Open(filename3, FileMode.Open))
                        {
                            // Read the data from the file.
                            XmlSerializer xmlSerializer3 = new XmlSerializer(typeof(int));
                            // unlockedlevel.xml holds a single serialized int.
                            Game1.LastLevelUnlocked = (int)xmlSerializer3.Deserialize(stream);
                        }

                    }




                }
            }



        }
    }
}
