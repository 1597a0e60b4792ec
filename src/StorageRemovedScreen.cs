/*
 * Menu shown when the chosen storage device is gone; it offers to pick a new device or to go on
 * without saving. Picking opens the system device selector asynchronously and, if it opened, swaps
 * the menu for a single Continue entry; the selector's callback later sets Game1.StorageDevice and
 * Game1.isSaving. Both Continue and the no-save choice leave the screen, and when isMain is false
 * they then open the high score entry screen. LoadHighScores reads saved scores, names and the
 * unlocked level from the device into Game1.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;

namespace NorveTia
{
    class StorageRemovedScreen : Menu
    {

        SpriteFont font;
        SpriteFont smallFont;

        Texture2D enterHighScoreBackground;

        bool storageSelect;
        /// <summary>
        /// Decides what follows this screen: false sends the player on to EnterHighScoreScreen once
        /// it closes.
        /// </summary>
        bool isMain;

        /// <summary>
        /// Static and reset at each GetStorageContainer call; true only means the selector was
        /// opened, not that a device was chosen.
        /// </summary>
        static bool SelectionWorked = false;

        public StorageRemovedScreen(string title, Vector2 titlePosition, Texture2D backgroundImage, bool isMainGame)
            : base(title, titlePosition, backgroundImage)
        {
            isMain = isMainGame;
        }

        public override void LoadContent(ScreenManager screenManager)
        {
            // Must run first so ScreenManager is set before the loads and the service lookup below
            // use it.
            base.LoadContent(screenManager);

            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/Kootenay");
            smallFont = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/NoteFont");

            enterHighScoreBackground = ScreenManager.Game.Content.Load<Texture2D>("Textures/EnterHighScoreBackground");

            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));

            MenuEntry selectStorageEntry = new MenuEntry("Select Storage Device", new Vector2(615, 350), null, spriteManager);
            selectStorageEntry.Accepted += new EventHandler<PlayerIndexEventArgs>(Select_Accepted);

            MenuEntry noSaveEntry = new MenuEntry("Continue Without Saving", new Vector2(585, 425), null, spriteManager);
            noSaveEntry.Accepted += new EventHandler<PlayerIndexEventArgs>(NoSave_Accepted);

            // Added order sets the indices, so the default SelectedIndex of 0 highlights the
            // device choice first.
            MenuEntries.Add(selectStorageEntry);
            MenuEntries.Add(noSaveEntry);
            
        }

        void NoSave_Accepted(object sender, PlayerIndexEventArgs e)
        {
            Game1.isSaving = false;
            ScreenManager.ExitScreen();
            if(!isMain)
            {
                ScreenManager.AddScreen(new EnterHighScoreScreen("", Vector2.Zero, enterHighScoreBackground));
            }
        }

        void Select_Accepted(object sender, PlayerIndexEventArgs e)
        {
            // Returns as soon as the selector is opened, so isSaving is still unsettled when the
            // Continue entry appears; the callback decides it later.
            GetStorageContainer();
            if (SelectionWorked)
            {
                SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));
                // Select is entry 0, so SelectedIndex is 0 when this runs and stays valid for the
                // single Continue entry added below.
                MenuEntries.Clear();
                MenuEntry continueEntry = new MenuEntry("Continue", new Vector2(615, 300), null, spriteManager);
                continueEntry.Accepted += new EventHandler<PlayerIndexEventArgs>(Continue_Accepted);
                // From here on, Draw stops showing the removal messages.
                storageSelect = true;
                MenuEntries.Add(continueEntry);
            }
        }

        void Continue_Accepted(object sender, PlayerIndexEventArgs e)
        {
            ScreenManager.ExitScreen();
            if (!isMain)
            {
                ScreenManager.AddScreen(new EnterHighScoreScreen("", Vector2.Zero, enterHighScoreBackground));
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            base.Draw(spriteBatch, gameTime);

            // These lines are drawn whether or not the menu has focus, while Menu.Draw shows the
            // entries only when it has.
            if (!storageSelect)
            {
                spriteBatch.DrawString(font, "Your selected storage device has been removed.", new Vector2(365, 150), Color.Yellow);
                spriteBatch.DrawString(font, "Please select a storage device or choose to continue without saving", new Vector2(185, 200), Color.Yellow);
               spriteBatch.DrawString(smallFont, "Note: If the Xbox 360 Hard Drive is the only remaining device it will be selected automatically", new Vector2(200, 500), Color.Yellow);
            }
        }


 
        /*Triggered by a menu selection. Shows the storage device 
        provider selector, and sets the callback function*/
        static void GetStorageContainer()
        {
            SelectionWorked = false;
            // A device that is still connected leaves nothing to choose: the method returns with
            // SelectionWorked false, so the menu stays as it is.
            if (Game1.StorageDevice != null && Game1.StorageDevice.IsConnected)
                return;

            try
            {
                // The selector runs asynchronously; an exception from opening it is swallowed and
                // leaves SelectionWorked false.
                Guide.BeginShowStorageDeviceSelector(GetStorageCallback, null);
                SelectionWorked = true;
            }
            catch 
            { 
            }
        }

        //When the user selects a device to use
        static void GetStorageCallback(IAsyncResult result)
        {
            // Every path sets isSaving: true only for a completed result that yields a non-null
            // device, false otherwise.
            if (result != null)
            {
                if (result.IsCompleted)
                {
                    Game1.StorageDevice = Guide.EndShowStorageDeviceSelector(result);

                    if (Game1.StorageDevice != null)
                    {
                        Game1.isSaving = true;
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
            else
            {
                Game1.isSaving = false;
            }
        }

        /*Loads the high scores, their names and the last 
          unlocked level into the data structures*/
        public void LoadHighScores()
        {
            // Does nothing without a connected device; each of the three files is read only if
            // present, so a missing file leaves the matching Game1 value as it was.
            if (Game1.StorageDevice != null && Game1.StorageDevice.IsConnected)
            {
                using (StorageContainer container = Game1.StorageDevice.OpenContainer("NorveTiaScores"))
                {

                    string hscore = System.IO.Path.Combine(container.Path, "highscores.xml");
                    string hscoreNames = System.IO.Path.Combine(container.Path, "highscoresnames.xml");
                    string lvlUnlock = System.IO.Path.Combine(container.Path, "unlockedlevel.xml");
                    // Scores, names and the unlocked level are stored as XmlSerializer output of a
                    // List<int>, a List<string> and a single int.
                    if (System.IO.File.Exists(hscore))
                    {
                        using (System.IO.FileStream scoreStream = System.IO.File.Open(hscore, System.IO.FileMode.Open))
                        {
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(System.Collections.Generic.List<int>));
                            Game1.HighScores = (List<int>)serializer.Deserialize(System.Xml.XmlReader.Create(scoreStream));
                        }
                    }
                    if (System.IO.File.Exists(hscoreNames))
                    {
                        using (System.IO.FileStream scoreStream = System.IO.File.Open(hscoreNames, System.IO.FileMode.Open))
                        {
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(System.Collections.Generic.List<string>));
                            Game1.HighScoreNames = (List<string>)serializer.Deserialize(System.Xml.XmlReader.Create(scoreStream));
                        }
                    }
                    if (System.IO.File.Exists(lvlUnlock))
                    {
                        using (System.IO.FileStream scoreStream = System.IO.File.Open(lvlUnlock, System.IO.FileMode.Open))
                        {
                            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(int));
                            Game1.LastLevelUnlocked = (int)serializer.Deserialize(System.Xml.XmlReader.Create(scoreStream));
                        }
                    }
                }
            }
        }
    }
}
