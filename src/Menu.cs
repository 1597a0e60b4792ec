/*
 * Runs a navigable list of menu entries on top of Screen. Each focused Update first reads every
 * gamepad in HandleInput, then marks only the entry at SelectedIndex as selected and updates all
 * entries. Navigation picks the entry lying in the pushed direction with the best mix of alignment
 * and nearness, and the A button fires the current entry's selection for that pad. A static
 * timeDelay, shared by every menu, spaces out repeated moves and presses.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NorveTia
{
    class Menu : Screen
    {
        Vector2 TitleLocation;

        string Title;

        public IList<MenuEntry> MenuEntries;

        public int SelectedIndex;

        /// <summary>
        /// Static, so a move on one menu also holds off input on the next menu shown. A held stick
        /// or button acts, then waits out 15 countdown calls, so it repeats about every sixteenth
        /// HandleInput call.
        /// </summary>
        public static int timeDelay;

        
        public Menu(string title, Vector2 titleLocation, Texture2D backgroundImage)
            : base( backgroundImage)
         {
             TitleLocation = titleLocation;

             Title = title;

             this.MenuEntries = new List<MenuEntry>();
         }

         public Menu(string title, Vector2 titleLocation, Texture2D backgroundImage, List<MenuEntry> menuEntries)
             : base(backgroundImage)
         {
             TitleLocation = titleLocation;

             Title = title;

             // Copies the caller's list, so later adds or clears on MenuEntries leave it
             // unchanged.
             this.MenuEntries = new List<MenuEntry>(menuEntries);
         }

        public override void LoadContent(ScreenManager screenManager)
        {
            base.LoadContent(screenManager);
        }

         virtual protected void OnCancel(PlayerIndex playerIndex)
         {
         }

        public override void Update(GameTime gameTime)
        {
            if (HasFocus)
            {
                HandleInput();

                // Selected is reassigned on every entry each focused frame, so changing
                // SelectedIndex is enough to move the highlight.
                for (int i = 0; i < MenuEntries.Count; i++)
                {
                    if (i == SelectedIndex)
                    {
                        MenuEntries[i].Selected = true;
                        MenuEntries[i].Update();
                    }
                    else
                    {
                        MenuEntries[i].Selected = false;
                        MenuEntries[i].Update();
                    }
                }
            }
        }

        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {

            if (BackgroundImage != null)
            {
                // Stretched over a fixed 1280x720 area at layer depth 1.0.
                spriteBatch.Draw(BackgroundImage, new Rectangle(0, 0, 1280, 720), null, Color.White, 0, Vector2.Zero, SpriteEffects.None, 1.0f);
            }

            if (HasFocus)
            {
                if (Title != null)
                {

                    // Centring assumes about 10 pixels per character: a 12-character title starts
                    // 60 pixels left of TitleLocation and 10 pixels above it.
                    spriteBatch.DrawString(ScreenManager.spriteFont, Title, TitleLocation - new Vector2((Title.Length * 10) / 2, 10), Color.White, 0, Vector2.Zero, 1.0f, SpriteEffects.None, 0);
                }
                for (int i = 0; i < MenuEntries.Count; i++)
                    MenuEntries[i].Draw(spriteBatch, ScreenManager.spriteFont);
            }
        }

        public override void HandleInput()
        {
            // Needs at least one entry and a valid SelectedIndex, since every move or press reads
            // MenuEntries[SelectedIndex].
            InputManager inputManager = (InputManager)ScreenManager.Game.Services.GetService(typeof(InputManager));

            bool noInput = true;
            // Polls all four pads; noInput stays true only if none of them moved or pressed while
            // timeDelay was zero.
            for (int i = 0; i < 4; i++)
            {
                Vector2 normalDirection = Vector2.Zero;

                // The D-pad vector is stored reversed (left gives +X, up gives +Y), which is why
                // the search below keeps entries whose dot product is below -0.5, that is, entries
                // lying toward the pressed side on screen.
                if (inputManager.GamePads[i].IsButtonDown(Buttons.DPadLeft))
                    normalDirection.X = 1f;
                else if (inputManager.GamePads[i].IsButtonDown(Buttons.DPadRight))
                    normalDirection.X = -1f;

                if (inputManager.GamePads[i].IsButtonDown(Buttons.DPadUp))
                    normalDirection.Y = 1f;
                else if (inputManager.GamePads[i].IsButtonDown(Buttons.DPadDown))
                    normalDirection.Y = -1f;

                // A diagonal press becomes a unit vector, so its dot products stay within -1 to 1
                // like a straight press.
                if (normalDirection.X != 0 && normalDirection.Y != 0)
                {
                    normalDirection.Normalize();
                }

                Vector2 direction;
                GamePadThumbSticks sticks = inputManager.GamePads[i].ThumbSticks; // Check to see if there is any input on left analog stick if so lets use that
                // A stick pushed almost fully, with length over 0.95, takes priority over the
                // D-pad and the A button for that pad.
                if (sticks.Left.Length() > .95f && timeDelay == 0)
                {
                    noInput = false;
                    float score = 99999;
                    int closestIndex = SelectedIndex;
                    Vector2 point = MenuEntries[SelectedIndex].Position;
                    for (int j = 0; j < MenuEntries.Count; j++)
                    {
                        if (j != SelectedIndex && MenuEntries[j].GetType() != typeof(TextEntry))
                        {
                            direction = inputManager.GamePads[i].ThumbSticks.Left;
                            // Stick X is negated while Y is kept; stick Y grows upward and screen
                            // Y downward, so this yields the same reversed vector as the D-pad.
                            direction.X *= -1;
                            Vector2 offset = MenuEntries[j].Position - point;
                            float distance = offset.Length();

                            offset /= distance;

                            float dotProduct = Vector2.Dot(direction, offset);

                            // The score mixes distance scaled by 640 with direction, so a nearer
                            // entry can beat a better aligned one; entries at the same position as
                            // the current one divide by zero. Entries more than 60 degrees off the
                            // pushed direction are passed over, so the selection stays when none
                            // lies that way.
                            float tempScore = distance / 640f + dotProduct;

                            // Lower score wins: an entry 64 pixels away straight in line scores
                            // 0.1 - 1 = -0.9, while one 320 pixels away at dot -0.9 scores 0.5 -
                            // 0.9 = -0.4, so the nearer one is taken.
                            if (dotProduct < -0.5f && tempScore < score)
                            {
                                closestIndex = j;
                                score = tempScore;
                            }
					
                        }
                    }
                    SelectedIndex = closestIndex;
                }
                else if ((normalDirection.X != 0 || normalDirection.Y != 0) && timeDelay == 0)
                {
                    float score = 99999;
                    int closestIndex = SelectedIndex;
                    noInput = false;
                    Vector2 point = MenuEntries[SelectedIndex].Position;
                    for (int j = 0; j < MenuEntries.Count; j++)
                    {
                        if (j != SelectedIndex && MenuEntries[j].GetType() != typeof(TextEntry))
                        {
                            Vector2 searchDirection = normalDirection;

                            Vector2 offset = MenuEntries[j].Position - point;
                            float distance = offset.Length();

                            offset /= distance;

                            float dotProduct = Vector2.Dot(searchDirection, offset);
                            float tempScore = distance / 640f + dotProduct;

                            if (dotProduct < -0.5f && tempScore < score)
                            {
                                closestIndex = j;
                                score = tempScore;
                            }

                        }
                    }
                    SelectedIndex = closestIndex;
                }
                else if (inputManager.GamePads[i].IsButtonDown(Buttons.A) && timeDelay == 0)
                {
                    MenuEntries[SelectedIndex].OnSelectEntry((PlayerIndex)i);
                    noInput = false;
                }
            }
            if (noInput)
            {
                if (timeDelay > 0)
                {
                    timeDelay--;
                }
            }
            else
            {
                timeDelay = 15;
            }
        }
    }
}
