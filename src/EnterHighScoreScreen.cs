using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;

namespace NorveTia
{
    /// <summary>
    /// Menu used for entering a new name for a high score
    /// </summary>
    class EnterHighScoreScreen : Menu
    {

        /// <summary>
        /// Index of the slot the cursor underscore sits on; every handler keeps it in 0..9 so
        /// name[currentChar] stays in range.
        /// </summary>
        private int currentChar;
        /// <summary>
        /// One string per slot rather than a char array, so a slot can hold a letter, a space, the
        /// cursor "_" or an empty string.
        /// </summary>
        string[] name = new String[10];

        private SpriteFont font;
        private SpriteFont titleFont;
        private Texture2D nameEnterTex;
        private Texture2D storageBackground;

        /// <summary>
        /// Constructor
        /// </summary>
        public EnterHighScoreScreen(string title, Vector2 titlePosition, Texture2D backgroundImage)
            : base(title, titlePosition, backgroundImage)
        {
            // Slots start empty rather than as spaces, so the drawn name only grows as letters are
            // typed.
            for (int x = 0; x < 10; x++)
            {
                name[x] = "";
            }
            // Slot 0 starts with the cursor; Enter drops any slot equal to "_", so the cursor
            // never reaches the saved name.
            name[0] = "_";
        }

        /// <summary>
        /// Loads the content to present.
        /// </summary>
        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);

            // Every MenuEntry below gets this same SpriteManager, so the service has to be
            // registered before this screen loads.
            SpriteManager spriteManager = (SpriteManager)ScreenManager.Game.Services.GetService(typeof(SpriteManager));

            nameEnterTex = ScreenManager.Game.Content.Load<Texture2D>("Textures/NameEnterBox");
            storageBackground = ScreenManager.Game.Content.Load<Texture2D>("Textures/PauseMenu");
            font = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/Kootenay");
            titleFont = ScreenManager.Game.Content.Load<SpriteFont>("Fonts/HighScoreTitle");

            //createing the menu entries for the letters
            MenuEntry aButton = new MenuEntry("A", new Vector2(200, 370), null, spriteManager);
            // Letter rows are 110 pixels apart horizontally, with rows at y 370, 465 and 565; the
            // third row is shifted 55 pixels right to stagger the keys.
            aButton.Accepted += new EventHandler<PlayerIndexEventArgs>(A_Accepted);

            MenuEntry bButton = new MenuEntry("B", new Vector2(310, 370), null, spriteManager);
            bButton.Accepted += new EventHandler<PlayerIndexEventArgs>(B_Accepted);

            MenuEntry cButton = new MenuEntry("C", new Vector2(420, 370), null, spriteManager);
            cButton.Accepted += new EventHandler<PlayerIndexEventArgs>(C_Accepted);

            MenuEntry dButton = new MenuEntry("D", new Vector2(530, 370), null, spriteManager);
            dButton.Accepted += new EventHandler<PlayerIndexEventArgs>(D_Accepted);

            MenuEntry eButton = new MenuEntry("E", new Vector2(640, 370), null, spriteManager);
            eButton.Accepted += new EventHandler<PlayerIndexEventArgs>(E_Accepted);

            MenuEntry fButton = new MenuEntry("F", new Vector2(750, 370), null, spriteManager);
            fButton.Accepted += new EventHandler<PlayerIndexEventArgs>(F_Accepted);

            MenuEntry gButton = new MenuEntry("G", new Vector2(860, 370), null, spriteManager);
            gButton.Accepted += new EventHandler<PlayerIndexEventArgs>(G_Accepted);

            MenuEntry hButton = new MenuEntry("H", new Vector2(970, 370), null, spriteManager);
            hButton.Accepted += new EventHandler<PlayerIndexEventArgs>(H_Accepted);

            MenuEntry iButton = new MenuEntry("I", new Vector2(1080, 370), null, spriteManager);
            iButton.Accepted += new EventHandler<PlayerIndexEventArgs>(I_Accepted);

            MenuEntry jButton = new MenuEntry("J", new Vector2(200, 465), null, spriteManager);
            jButton.Accepted += new EventHandler<PlayerIndexEventArgs>(J_Accepted);

            MenuEntry kButton = new MenuEntry("K", new Vector2(310, 465), null, spriteManager);
            kButton.Accepted += new EventHandler<PlayerIndexEventArgs>(K_Accepted);

            MenuEntry lButton = new MenuEntry("L", new Vector2(420, 465), null, spriteManager);
            lButton.Accepted += new EventHandler<PlayerIndexEventArgs>(L_Accepted);

            MenuEntry mButton = new MenuEntry("M", new Vector2(530, 465), null, spriteManager);
            mButton.Accepted += new EventHandler<PlayerIndexEventArgs>(M_Accepted);

            MenuEntry nButton = new MenuEntry("N", new Vector2(640, 465), null, spriteManager);
            nButton.Accepted += new EventHandler<PlayerIndexEventArgs>(N_Accepted);

            MenuEntry oButton = new MenuEntry("O", new Vector2(750, 465), null, spriteManager);
            oButton.Accepted += new EventHandler<PlayerIndexEventArgs>(O_Accepted);

            MenuEntry pButton = new MenuEntry("P", new Vector2(860, 465), null, spriteManager);
            pButton.Accepted += new EventHandler<PlayerIndexEventArgs>(P_Accepted);

            MenuEntry qButton = new MenuEntry("Q", new Vector2(970, 465), null, spriteManager);
            qButton.Accepted += new EventHandler<PlayerIndexEventArgs>(Q_Accepted);

            MenuEntry rButton = new MenuEntry("R", new Vector2(1080, 465), null, spriteManager);
            rButton.Accepted += new EventHandler<PlayerIndexEventArgs>(R_Accepted);

            MenuEntry sButton = new MenuEntry("S", new Vector2(255, 565), null, spriteManager);
            sButton.Accepted += new EventHandler<PlayerIndexEventArgs>(S_Accepted);

            MenuEntry tButton = new MenuEntry("T", new Vector2(365, 565), null, spriteManager);
            tButton.Accepted += new EventHandler<PlayerIndexEventArgs>(T_Accepted);

            MenuEntry uButton = new MenuEntry("U", new Vector2(475, 565), null, spriteManager);
            uButton.Accepted += new EventHandler<PlayerIndexEventArgs>(U_Accepted);

            MenuEntry vButton = new MenuEntry("V", new Vector2(585, 565), null, spriteManager);
            vButton.Accepted += new EventHandler<PlayerIndexEventArgs>(V_Accepted);

            MenuEntry wButton = new MenuEntry("W", new Vector2(695, 565), null, spriteManager);
            wButton.Accepted += new EventHandler<PlayerIndexEventArgs>(W_Accepted);

            MenuEntry xButton = new MenuEntry("X", new Vector2(805, 565), null, spriteManager);
            xButton.Accepted += new EventHandler<PlayerIndexEventArgs>(X_Accepted);

            MenuEntry yButton = new MenuEntry("Y", new Vector2(915, 565), null, spriteManager);
            yButton.Accepted += new EventHandler<PlayerIndexEventArgs>(Y_Accepted);

            MenuEntry zButton = new MenuEntry("Z", new Vector2(1025, 565), null, spriteManager);
            zButton.Accepted += new EventHandler<PlayerIndexEventArgs>(Z_Accepted);

            //creating the options button entries
            MenuEntry spaceButton = new MenuEntry("Space", new Vector2(400, 315), null, spriteManager);
            // Space, Delete, Clear and Enter sit on one row at y 315, just above the letter grid.
            spaceButton.Accepted += new EventHandler<PlayerIndexEventArgs>(Space_Accepted);

            MenuEntry deleteButton = new MenuEntry("Delete", new Vector2(565, 315), null, spriteManager);
            deleteButton.Accepted += new EventHandler<PlayerIndexEventArgs>(Delete_Accepted);

            MenuEntry clearButton = new MenuEntry("Clear", new Vector2(725, 315), null, spriteManager);
            clearButton.Accepted += new EventHandler<PlayerIndexEventArgs>(Clear_Accepted);

            MenuEntry enter = new MenuEntry("Enter", new Vector2(880, 315), null, spriteManager);
            enter.Accepted += new EventHandler<PlayerIndexEventArgs>(Enter_Accepted);

            //Adding the buttons to the menu
            MenuEntries.Add(spaceButton);
            // Entries are added in this order, so the menu's selection order differs from the
            // on-screen layout: the four option buttons first, then A to Z.
            MenuEntries.Add(deleteButton);
            MenuEntries.Add(clearButton);
            MenuEntries.Add(enter);
            MenuEntries.Add(aButton);
            MenuEntries.Add(bButton);
            MenuEntries.Add(cButton);
            MenuEntries.Add(dButton);
            MenuEntries.Add(eButton);
            MenuEntries.Add(fButton);
            MenuEntries.Add(gButton);
            MenuEntries.Add(hButton);
            MenuEntries.Add(iButton);
            MenuEntries.Add(jButton);
            MenuEntries.Add(kButton);
            MenuEntries.Add(lButton);
            MenuEntries.Add(mButton);
            MenuEntries.Add(nButton);
            MenuEntries.Add(oButton);
            MenuEntries.Add(pButton);
            MenuEntries.Add(qButton);
            MenuEntries.Add(rButton);
            MenuEntries.Add(sButton);
            MenuEntries.Add(tButton);
            MenuEntries.Add(uButton);
            MenuEntries.Add(vButton);
            MenuEntries.Add(wButton);
            MenuEntries.Add(xButton);
            MenuEntries.Add(yButton);
            MenuEntries.Add(zButton);
        }

        /// <summary>
        /// Event handler for when enter is selected
        /// </summary>
        private void Enter_Accepted(object sender, PlayerIndexEventArgs e)
        {
            // Concatenates the slots and skips the cursor slot only. Spaces and empty slots are
            // kept, so a name entered after Clear keeps its trailing spaces.
            string output = "";
            for (int x = 0; x < 10; x++)
            {
                if (name[x] != "_")
                    output += name[x];
            }
            // Game1.newHighScore has to index an existing entry of HighScoreNames, because this
            // overwrites an entry and never inserts one.
            Game1.HighScoreNames[Game1.newHighScore] = output;
            // Saving is skipped when the game runs without a storage device, so the name is only
            // held in memory.
            if (Game1.isSaving)
                SaveHighScores();
            // Exits this screen before adding the display screen, so the high score table replaces
            // the keyboard and does not stack on top of it.
            ScreenManager.ExitScreen();
            ScreenManager.AddScreen(new ShowHighScoreScreen("", Vector2.Zero, BackgroundImage));
        }

        /// <summary>
        /// Event handler for when the clear button is selected
        /// </summary>
        private void Clear_Accepted(object sender, PlayerIndexEventArgs e)
        {
            //sets all to a space
            for(int x = 0;x<10;x++)
            {
                // Clear fills slots with spaces, not the empty strings the constructor uses, so
                // after a clear the drawn name is always ten characters wide.
                name[x] = " ";
            }
            // Puts the cursor back on slot 0 to match currentChar being reset below.
            name[0] = "_";
            currentChar = 0;
        }

        /// <summary>
        /// Event handler for when the delete button is selected
        /// </summary>
        private void Delete_Accepted(object sender, PlayerIndexEventArgs e)
        {
            //we are at the first char, do nothing
            if (currentChar == 0)
                return;
            //We are at the last char
            else if (currentChar == 9)
            {
                //if the line is visible
                if (name[currentChar] == "_")
                {
                    //replace with space
                    name[currentChar] = " ";

                    //previous character
                    currentChar--;
                    //sets the current character to show a line
                    name[currentChar] = "_";
                }
                else
                {
                    //The char is not in delete we know this because the only thing that can be here is either an __ or a real char as the max is 10
                    name[currentChar] = "_";
                }
            }
            else
            {
                //we are not the last character, we know this because else the entry would be taken out in the space bar function
                name[currentChar] = " ";
                //delete current char
                currentChar--;
                // Moves the cursor back one slot. The check at the top of the method means
                // currentChar is at least 1 here, so it never goes below 0.
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when the space button is selected
        /// </summary>
        private void Space_Accepted(object sender, PlayerIndexEventArgs e)
        {
            //replace the current char with a space
            name[currentChar] = " ";

            //increase by one
            currentChar++;
            //If our new char is more then than 10, there is no more space
            if (currentChar >= 10)
            {
                //decrease back to max if it is, well it should be equal to 10 but you never know with these things.
                currentChar = 9;
            }
            else
            {
                //new char is a real char, lets give it a little line
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Draws the menu.
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // The name is rebuilt from the slots on every frame, so the box always shows the
            // current cursor position.
            string nameToBuild = "";

            // The base menu draws first, so the entry box and titles are drawn over it.
            base.Draw(spriteBatch, gameTime);

            for(int x = 0;x<10;x++)
            {
                nameToBuild += name[x];
            }

            // The text starts 17 pixels right of the box and 3 pixels down, which keeps it inside
            // the box texture.
            spriteBatch.Draw(nameEnterTex, new Vector2(488, 272), Color.White);
            spriteBatch.DrawString(font, nameToBuild, new Vector2(505,275), Color.Yellow);

            spriteBatch.DrawString(titleFont, "Congratulations", new Vector2(460, 50), Color.Yellow);
            spriteBatch.DrawString(titleFont, "Your team has earned a high score", new Vector2(230, 110), Color.Yellow);
            spriteBatch.DrawString(titleFont, "Please enter a team name:", new Vector2(330, 170), Color.Yellow);
        }

        /// <summary>
        /// Updates the menu.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // If saving is on and the device is unplugged, this screen is swapped for the
            // storage-removed screen, so SaveHighScores is never reached without a device.
            if (Game1.isSaving && !Game1.StorageDevice.IsConnected)
            {
                // The base update still runs on this frame after the swap.
                ScreenManager.ExitScreen();
                ScreenManager.AddScreen(new StorageRemovedScreen("", Vector2.Zero, storageBackground, false));
            }
            // The base update is what handles menu input and fires the Accepted handlers above.
            base.Update(gameTime);
        }

        #region Handle Input

        #region A-Z

        /// <summary>
        /// Event handler for when A is selected.
        /// </summary>
        private void A_Accepted(object sender, PlayerIndexEventArgs e)
        {
            // Every letter handler follows the same pattern: write the letter into the cursor
            // slot, then advance the cursor.
            name[currentChar] = "A";

            // At slot 9 the cursor stays put, so any further letters keep overwriting the tenth
            // character.
            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                // The next slot shows the cursor until a letter or space replaces it.
                name[currentChar] = "_";
            }
            
        }

        /// <summary>
        /// Event handler for when B is selected.
        /// </summary>
        private void B_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "B";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when C is selected.
        /// </summary>
        private void C_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "C";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when D is selected.
        /// </summary>
        private void D_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "D";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when E is selected.
        /// </summary>
        private void E_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "E";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
            }

        /// <summary>
        /// Event handler for when F is selected.
        /// </summary>
        private void F_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "F";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when G is selected.
        /// </summary>
        private void G_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "G";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when H is selected.
        /// </summary>
        private void H_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "H";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when I is selected.
        /// </summary>
        private void I_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "I";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when J is selected.
        /// </summary>
        private void J_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "J";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when K is selected.
        /// </summary>
        private void K_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "K";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when L is selected.
        /// </summary>
        private void L_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "L";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when M is selected.
        /// </summary>
        private void M_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "M";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when N is selected.
        /// </summary>
        private void N_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "N";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when O is selected.
        /// </summary>
        private void O_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "O";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when P is selected.
        /// </summary>
        private void P_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "P";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when Q is selected.
        /// </summary>
        private void Q_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "Q";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when R is selected.
        /// </summary>
        private void R_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "R";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when S is selected.
        /// </summary>
        private void S_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "S";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when T is selected.
        /// </summary>
        private void T_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "T";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when U is selected.
        /// </summary>
        private void U_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "U";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when V is selected.
        /// </summary>
        private void V_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "V";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when W is selected.
        /// </summary>
        private void W_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "W";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when X is selected.
        /// </summary>
        private void X_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "X";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when Y is selected.
        /// </summary>
        private void Y_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "Y";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }

        /// <summary>
        /// Event handler for when Z is selected.
        /// </summary>
        private void Z_Accepted(object sender, PlayerIndexEventArgs e)
        {
            name[currentChar] = "Z";

            currentChar++;
            if (currentChar >= 10)
            {

                currentChar = 9;
            }
            else
            {
                name[currentChar] = "_";
            }
        }
        #endregion

        /// <summary>
        /// Writes three separate XML files into one container: the scores, the names and the last
        /// unlocked level. They are only stored together, so the lists must be kept the same length
        /// elsewhere to stay aligned.
        /// </summary>
        private static void SaveHighScores()
        {
            // Open a storage container.
            if (Game1.StorageDevice != null && Game1.StorageDevice.IsConnected)
            {
                // The device check comes first because OpenContainer needs a connected device;
                // with no device nothing is written and no error is raised.
                using (StorageContainer container = Game1.StorageDevice.OpenContainer("NorveTiaScores"))
                {
                    // Get the path of the save game.
                    string filename = Path.Combine(container.Path, "highscores.xml");

                    // Open the file, creating it if necessary.
                    using (FileStream stream = File.Create(filename))
                    {
                        // Convert the object to XML data and put it in the stream.
                        XmlSerializer serializer = new XmlSerializer(typeof(List<int>));
                        // File.Create truncates any existing file, so each save fully replaces the
                        // previous scores.
                        serializer.Serialize(stream, Game1.HighScores);
                    }

                    // Names are saved in the same order as scores; matching them up depends on
                    // both lists staying index-aligned.
                    filename = Path.Combine(container.Path, "highscoresnames.xml");
                    // Open the file, creating it if necessary.
                    using (FileStream stream = File.Create(filename))
                    {
                        // Convert the object to XML data and put it in the stream.
                        XmlSerializer serializer = new XmlSerializer(typeof(List<String>));
                        serializer.Serialize(stream, Game1.HighScoreNames);
                    }

                    filename = Path.Combine(container.Path, "unlockedlevel.xml");
                    // Open the file, creating it if necessary.
                    using (FileStream stream = File.Create(filename))
                    {
                        // Convert the object to XML data and put it in the stream.
                        XmlSerializer serializer = new XmlSerializer(typeof(int));
                        // The unlocked level is saved here as well, so finishing a high score also
                        // saves progress.
                        serializer.Serialize(stream, Game1.LastLevelUnlocked);
                    }
                }
            }
        }
        #endregion
    }
}
