using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

// The game keeps its high scores, storage device and menu delay in statics, so tests run one at a
// time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorveTia.Tests
{
    /// <summary>
    /// The game as Program starts it, stepped a frame at a time and driven by pad lines.
    /// </summary>
    class Play
    {
        public readonly Game1 Game;

        public Play()
        {
            // Statics outlive a game: start each one from the program's own start state.
            Game1.StorageDevice = null;
            Game1.isSaving = false;
            Game1.Difficulty = 0;
            Menu.timeDelay = 0;
            AudioManager.MusicVolume = 10;
            AudioManager.SoundEffectVolume = 10;
            Cue.Played.Clear();
            if (Directory.Exists("SavedGames"))
            {
                Directory.Delete("SavedGames", true);
            }
            Game = new Game1();
            Frames(1);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// Sends one pad line, once a menu on top takes input, and plays on until the menus take
        /// input again.
        /// </summary>
        public void Pad(string line)
        {
            while (Menu.timeDelay > 0 && Top is Menu)
            {
                Frames(1);
            }
            GamePad.Send(line);
            Frames(20);
        }

        /// <summary>
        /// Moves the top menu's selection onto the entry and presses A.
        /// </summary>
        public void Choose(string entry, int pad = 1)
        {
            Menu menu = (Menu)Top;
            menu.SelectedIndex = menu.MenuEntries.IndexOf(menu.MenuEntries.First(e => e.Display == entry));
            Pad(pad + " A");
        }

        public ScreenManager Screens
        {
            get { return (ScreenManager)Game.Services.GetService(typeof(ScreenManager)); }
        }

        public Screen Top
        {
            get { return Screens.Screens[Screens.Screens.Count - 1]; }
        }

        public SpriteManager Sprites
        {
            get { return (SpriteManager)Game.Services.GetService(typeof(SpriteManager)); }
        }

        public AudioManager Audio
        {
            get { return (AudioManager)Game.Services.GetService(typeof(AudioManager)); }
        }

        public MainGameplayScreen Gameplay
        {
            get { return Screens.Screens.OfType<MainGameplayScreen>().Single(); }
        }

        public Player Player
        {
            get { return Sprites.thePlayers[0]; }
        }

        public bool Shows(string text)
        {
            return SpriteBatch.FrameStrings.Contains(text);
        }

        public void ToMainMenu()
        {
            Pad("1 A");
            Choose("Continue Without Saving");
        }

        public void ToMainMenuSaving()
        {
            Pad("1 A");
            Choose("Select Storage Device");
            Choose("Continue");
        }

        public void StartSinglePlayer(string difficulty)
        {
            Choose("Single Player");
            Choose(difficulty);
        }

        /// <summary>
        /// Starts an unlocked level from Level Select.
        /// </summary>
        public void StartLevel(int level, string difficulty)
        {
            Game1.LastLevelUnlocked = level;
            Choose("Level Select");
            Choose("Level " + level);
            Choose(difficulty);
        }

        /// <summary>
        /// Starts the last level and clears it with the given score.
        /// </summary>
        public void WinTheGame(int score)
        {
            StartLevel(25, "Easy");
            Player.score = score;
            Gameplay.killCount = Sprites.numOfEnemiesInLevel;
            Frames(2);
        }

        /// <summary>
        /// Pulls the right trigger on pad 1 once the gun may fire again.
        /// </summary>
        public void Fire()
        {
            Player.PrimaryFireTick = 80;
            GamePad.Send("1 RightTrigger 1");
            Frames(2);
        }

        /// <summary>
        /// Stops every enemy but the given one and parks it still, straight ahead of player 1.
        /// </summary>
        public void PlaceAhead(Enemy target, float distance)
        {
            foreach (Enemy e in Sprites.Enemies)
            {
                e.IsActive = false;
            }
            target.IsActive = true;
            target.IsVisible = true;
            target.Position = Player.Position - new Vector2(0, distance);
            target.ActionDelay = 100000;
            target.MovementRate = 0;
        }
    }
}
