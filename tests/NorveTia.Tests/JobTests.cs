/*
 * Each test builds a fresh Play, which resets the game's statics, deletes the SavedGames folder
 * and runs one frame of a new Game1. The test then drives the game through its menus with pad
 * lines and Choose, and checks the top screen, the statics on Game1 and the sprites and sounds
 * that result. Most tests first reach the main menu by ToMainMenu, with saving off, or by
 * ToMainMenuSaving, which selects the storage device. Save and Saved read and write XML files
 * directly in the folder the Storage stub treats as the device, so a test can seed the scores the
 * game loads and check what it writes back.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NorveTia.Tests
{
    /// <summary>
    /// One test for each job of the game, from its start in the running game to its result.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Save runs after Play's constructor in every caller, because that constructor deletes
        /// SavedGames and would erase anything written before it.
        /// </summary>
        static void Save(string file, object value)
        {
            Directory.CreateDirectory("SavedGames/NorveTiaScores");
            using (FileStream stream = File.Create("SavedGames/NorveTiaScores/" + file))
            {
                new XmlSerializer(value.GetType()).Serialize(stream, value);
            }
        }

        /// <summary>
        /// Saved must deserialize with the same type the game wrote, for example int for the
        /// unlocked level and List&lt;string&gt; for the names.
        /// </summary>
        static T Saved<T>(string file)
        {
            using (FileStream stream = File.OpenRead("SavedGames/NorveTiaScores/" + file))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
        }

        [Fact]
        public void SplashPlaysIntroThenAOpensStorageSelectionWithMusic()
        {
            Play play = new Play();
            Assert.IsType<SplashScreen>(play.Top);
            Assert.Equal(new[] { "Intro" }, Cue.Played);

            // One A on pad 1 ends the splash; the storage selection then stands alone on the
            // screen stack, with the menu music cue added to the played list.
            play.Pad("1 A");

            Assert.IsType<SelectStorageScreen>(play.Top);
            Assert.Single(play.Screens.Screens);
            Assert.True(play.Shows("Select Storage Device"));
            Assert.Contains("Tiberium Sun", Cue.Played);
        }

        [Fact]
        public void SelectedStorageLoadsTheSavedTableAndUnlockedLevel()
        {
            Play play = new Play();
            // These three files stand in for a table saved by an earlier run, so selecting the
            // device must load them in place of the game's defaults.
            Save("highscores.xml", new List<int> { 900, 700, 500, 300, 100 });
            Save("highscoresnames.xml", new List<string> { "ONE", "TWO", "THREE", "FOUR", "FIVE" });
            Save("unlockedlevel.xml", 7);

            play.ToMainMenuSaving();

            Assert.IsType<MainMenu>(play.Top);
            Assert.True(Game1.isSaving);
            Assert.Equal(new[] { 900, 700, 500, 300, 100 }, Game1.HighScores);
            Assert.Equal("THREE", Game1.HighScoreNames[2]);
            Assert.Equal(7, Game1.LastLevelUnlocked);
        }

        [Fact]
        public void ContinueWithoutSavingReachesTheMainMenuWithSavingOff()
        {
            Play play = new Play();
            play.ToMainMenu();

            Assert.IsType<MainMenu>(play.Top);
            Assert.False(Game1.isSaving);
            Assert.True(play.Shows("Single Player"));
        }

        [Fact]
        public void SinglePlayerStartsLevelOneWithOneTankAndScaledEnemies()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Hard");

            // Starting play pushes the gameplay screen above one other screen rather than
            // replacing the stack.
            Assert.Equal(2, play.Screens.Screens.Count);
            Assert.Equal(GameLevels.Level1, play.Gameplay.currentLevel);
            // Hard maps to difficulty 3, which scales the 40 health of a Level 1 barrel to 40 * 3
            // / 2 = 60.
            Assert.Equal(3, Game1.Difficulty);
            Assert.Equal(1, play.Gameplay.NumberOfPlayers);
            Assert.True(play.Player.IsActive);
            Assert.False(play.Sprites.thePlayers[1].IsVisible);
            // Level 1 holds single barrels: 40 health, times 3 / 2 on Hard.
            Assert.Equal(60, play.Sprites.Enemies[0].MaxHealth);
        }

        [Fact]
        public void CooperativeGivesATankToEachConnectedPad()
        {
            Play play = new Play();
            // Pad 3 is connected besides pad 1, so two tanks come into play, and pad 3 itself
            // picks the difficulty.
            GamePad.Send("3 connect");
            play.ToMainMenu();
            play.Choose("Cooperative");
            play.Choose("Normal", 3);

            // Connected pads take the first slots in order and 4 fills every unused slot: pads 1
            // and 3 give 0 and 2, and the two empty slots read 4.
            Assert.Equal(new[] { 0, 2, 4, 4 }, play.Gameplay.PlayerIndices);
            Assert.Equal(2, play.Gameplay.NumberOfPlayers);
            Assert.True(play.Sprites.thePlayers[1].IsActive);
            Assert.False(play.Sprites.thePlayers[2].IsVisible);

            Vector2 first = play.Player.Position;
            Vector2 second = play.Sprites.thePlayers[1].Position;
            // Only pad 3 pushes its stick, so the second tank must move up the screen (Y falls)
            // while the first tank keeps its exact position, showing pad 3 drives thePlayers[1].
            GamePad.Send("3 LeftStick 0 1 10");
            play.Frames(12);

            Assert.True(play.Sprites.thePlayers[1].Position.Y < second.Y);
            Assert.Equal(first, play.Player.Position);
        }

        [Fact]
        public void LevelSelectOffersOnlyUnlockedLevelsAndStartsTheChosenOne()
        {
            Play play = new Play();
            play.ToMainMenu();
            // LastLevelUnlocked is set after the main menu is reached, so the Level Select menu
            // built next lists levels 1 to 3 and then Back.
            Game1.LastLevelUnlocked = 3;
            play.Choose("Level Select");

            Menu menu = (Menu)play.Top;
            Assert.Equal(new[] { "Level 1", "Level 2", "Level 3", "Back" }, menu.MenuEntries.Select(e => e.Display));

            play.Choose("Level 3");
            play.Choose("Easy");

            // The chosen level opens above the main menu, and levelCount holds the one-based level
            // number, 3 for Level3.
            Assert.Equal(2, play.Screens.Screens.Count);
            Assert.IsType<MainMenu>(play.Screens.Screens[0]);
            Assert.Equal(GameLevels.Level3, play.Gameplay.currentLevel);
            Assert.Equal(3, play.Gameplay.levelCount);
        }

        [Fact]
        public void ShellDestroysAnEnemyAndClearingTheLevelLoadsAndSavesTheNext()
        {
            Play play = new Play();
            play.ToMainMenuSaving();
            play.StartSinglePlayer("Easy");
            MainGameplayScreen game = play.Gameplay;
            // The pooled shells come free once their first lifespan has run out.
            play.Frames(100);
            // PlaceAhead parks this enemy 120 units straight above player 1 and stops every other
            // enemy, so the next shell can only hit it.
            Enemy enemy = play.Sprites.Enemies[0];
            play.PlaceAhead(enemy, 120);
            // Ten health lets one shell destroy the enemy, and a kill count one short of the level
            // total makes that kill the one that clears the level.
            enemy.Health = 10;
            game.killCount = play.Sprites.numOfEnemiesInLevel - 1;

            play.Fire();
            play.Frames(20);

            Assert.False(enemy.IsActive);
            Assert.True(play.Player.score > 0);
            Assert.Contains("explosion", Cue.Played);
            // Clearing moves to Level2 and resets the kill count; because ToMainMenuSaving turned
            // saving on, the newly unlocked level 2 is also written to unlockedlevel.xml.
            Assert.Equal(GameLevels.Level2, game.currentLevel);
            Assert.Equal(0, game.killCount);
            Assert.True(play.Shows("LEVEL CLEAR"));
            Assert.Equal(2, Game1.LastLevelUnlocked);
            Assert.Equal(2, Saved<int>("unlockedlevel.xml"));
        }

        [Fact]
        public void BossShellsHitATurretFirstThenTheBodyAndTheKillCountsOnce()
        {
            Play play = new Play();
            play.ToMainMenu();
            // Level 5 is a boss level; the rule test on levels gives one boss to every level whose
            // enum value leaves 4 when divided by 5.
            play.StartLevel(5, "Easy");
            Boss boss = play.Sprites.Enemies.OfType<Boss>().First();
            play.Frames(100);
            play.PlaceAhead(boss, 250);
            // As scroll() does when the boss comes on screen.
            foreach (Enemy turret in boss.Turrets)
            {
                turret.IsActive = true;
            }
            // One frame runs with the turrets active, then the boss is shifted sideways by the gap
            // between player 1 and turret 0, and a second frame passes before firing, so a shell
            // going straight up meets that turret.
            play.Frames(1);
            boss.Position.X += play.Player.Position.X - boss.Turrets[0].Position.X;
            play.Frames(1);

            play.Fire();
            play.Frames(30);

            // The turret took damage while the body kept its full health, so the active turrets
            // are hit ahead of the body.
            Assert.True(boss.Turrets[0].Health < boss.Turrets[0].MaxHealth);
            Assert.Equal(boss.MaxHealth, boss.Health);

            foreach (Enemy turret in boss.Turrets)
            {
                turret.IsActive = false;
            }
            // With the turrets off and five health left, one shell reaches the body and destroys
            // it; the kill count of 1 shows the boss is counted only once.
            boss.Health = 5;
            play.Fire();
            play.Frames(60);

            Assert.False(boss.IsActive);
            Assert.Equal(1, play.Gameplay.killCount);
        }

        [Fact]
        public void PauseMenuResumesChangesVolumeAndQuits()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Normal");

            // Start on pad 1 opens the pause menu above gameplay, and Resume gives focus back to
            // the gameplay screen.
            play.Pad("1 Start");
            Assert.IsType<PauseMenu>(play.Top);
            play.Choose("Resume");
            Assert.True(play.Gameplay.HasFocus);

            play.Pad("1 Start");
            play.Choose("Options");
            Assert.IsType<Options>(play.Top);
            // The music selector opens on 10 and wraps to 0.
            play.Choose("10");
            Assert.Equal(0, AudioManager.MusicVolume);
            play.Frames(1);
            // The music category is a private field of AudioManager, so it is read by reflection
            // to check that one frame after the change the category itself is at volume 0, not
            // only the static setting.
            AudioCategory music = (AudioCategory)typeof(AudioManager).GetField("musicCategory",
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(play.Audio);
            Assert.Equal(0f, music.Volume);

            play.Choose("Back");
            Assert.IsType<PauseMenu>(play.Top);
            // Quitting from the pause menu leaves only the main menu and deactivates player 1.
            play.Choose("Quit");

            Assert.IsType<MainMenu>(play.Top);
            Assert.Single(play.Screens.Screens);
            Assert.False(play.Player.IsActive);
        }

        [Fact]
        public void DeathMenuRetriesTheLevelWithItsStartingStatsOrQuits()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Easy");
            MainGameplayScreen game = play.Gameplay;
            // The level count, score, weapon and kill count are changed before the death, so the
            // retry must restore each of them rather than keep them.
            int levelCount = game.levelCount;
            play.Player.score = 999;
            play.Player.PrimaryWeapon = play.Sprites.Parts[3];
            game.killCount = 2;
            // Zero health opens the death menu within three frames.
            play.Player.Health = 0;
            play.Frames(3);

            Assert.IsType<DeathMenu>(play.Top);
            play.Choose("Retry Level");

            Assert.Same(game, play.Top);
            Assert.Equal(GameLevels.Level1, game.currentLevel);
            Assert.Equal(levelCount, game.levelCount);
            Assert.Equal(0, game.killCount);
            Assert.True(play.Player.IsActive);
            // A retry restores the starting stats: 100 health, 50 armour, no score and the default
            // main gun Parts[2].
            Assert.Equal(100, play.Player.Health);
            Assert.Equal(50, play.Player.Armor);
            Assert.Equal(0, play.Player.score);
            Assert.Same(play.Sprites.Parts[2], play.Player.PrimaryWeapon);

            play.Player.Health = 0;
            play.Frames(3);
            play.Choose("Quit");
            Assert.IsType<MainMenu>(play.Top);
            Assert.Single(play.Screens.Screens);
        }

        [Fact]
        public void FinishingTheLastLevelReachesGameOverAndDoneAsksForAPlacedScore()
        {
            Play play = new Play();
            play.ToMainMenu();
            // The default table's top score is below 1234, so the win places at rank 0 and Done
            // leads to name entry.
            play.WinTheGame(1234);

            Assert.IsType<GameOverScreen>(play.Top);
            Assert.Equal(0, Game1.newHighScore);
            Assert.Equal(1234, Game1.HighScores[0]);
            play.Choose("Done");
            Assert.IsType<EnterHighScoreScreen>(play.Top);
        }

        [Fact]
        public void DoneShowsTheTableWhenTheScoreDidNotPlace()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.WinTheGame(0);

            // A score of 0 places nowhere, so newHighScore is -1 and Done skips name entry for the
            // table.
            Assert.Equal(-1, Game1.newHighScore);
            play.Choose("Done");
            Assert.IsType<ShowHighScoreScreen>(play.Top);
        }

        [Fact]
        public void NameEntryBuildsTheNameStoresItAtTheNewRankAndSavesIt()
        {
            Play play = new Play();
            play.ToMainMenuSaving();
            // A top score of 5000 pushes 1234 down to rank 1, the second line of the table.
            Game1.HighScores[0] = 5000;
            play.WinTheGame(1234);
            play.Choose("Done");

            // Z then Clear empties the name; of A, B, Space, C, Delete and D, Delete removes C, so
            // the ten-slot display reads "AB D", the cursor and five spaces.
            play.Choose("Z");
            play.Choose("Clear");
            foreach (string key in new[] { "A", "B", "Space", "C", "Delete", "D" })
            {
                play.Choose(key);
            }
            Assert.True(play.Shows("AB D_     "));
            play.Choose("Enter");

            Assert.Equal(1, Game1.newHighScore);
            // The stored name is the ten-slot display without the cursor, nine characters, and
            // with saving on it is also written to highscoresnames.xml.
            Assert.Equal("AB D     ", Game1.HighScoreNames[1]);
            Assert.Equal("AB D     ", Saved<List<string>>("highscoresnames.xml")[1]);
            Assert.IsType<ShowHighScoreScreen>(play.Top);
            Assert.True(play.Shows("2. AB D     "));
            Assert.True(play.Shows("1234"));
        }

        /// <summary>
        /// Each page reached from the main menu must show its text and return to the main menu
        /// through Back.
        /// </summary>
        [Theory]
        [InlineData("High Scores", "1. AAAAA")]
        [InlineData("Help", "Right trigger: fire the main gun")]
        [InlineData("Credits", "NorveTia")]
        public void MainMenuPagesShowTheirTextAndGoBack(string entry, string text)
        {
            Play play = new Play();
            play.ToMainMenu();
            play.Choose(entry);

            Assert.True(play.Shows(text));
            play.Choose("Back");
            Assert.IsType<MainMenu>(play.Top);
        }

        [Fact]
        public void PullingTheDeviceDuringPlayOpensStorageRemovedWhichPlaysOn()
        {
            Play play = new Play();
            play.ToMainMenuSaving();
            play.StartSinglePlayer("Easy");
            // Deleting the folder makes the Storage stub report the device as not connected, which
            // the game notices within one frame of play.
            Directory.Delete("SavedGames", true);
            play.Frames(1);

            Assert.IsType<StorageRemovedScreen>(play.Top);
            Assert.True(play.Shows("Your selected storage device has been removed."));
            // Selecting the device again returns to gameplay with saving still on.
            play.Choose("Select Storage Device");
            play.Choose("Continue");
            Assert.IsType<MainGameplayScreen>(play.Top);
            Assert.True(Game1.isSaving);

            // After a second removal, continuing without saving also returns to gameplay but turns
            // saving off.
            Directory.Delete("SavedGames", true);
            play.Frames(1);
            play.Choose("Continue Without Saving");
            Assert.IsType<MainGameplayScreen>(play.Top);
            Assert.False(Game1.isSaving);
        }

        [Fact]
        public void PullingTheDeviceDuringNameEntryReturnsToNameEntry()
        {
            Play play = new Play();
            play.ToMainMenuSaving();
            play.WinTheGame(10);
            play.Choose("Done");
            // A removal during name entry returns to name entry rather than to the main menu once
            // the player continues without saving.
            Directory.Delete("SavedGames", true);
            play.Frames(1);

            Assert.IsType<StorageRemovedScreen>(play.Top);
            play.Choose("Continue Without Saving");
            Assert.IsType<EnterHighScoreScreen>(play.Top);
            Assert.False(Game1.isSaving);
        }

        [Fact]
        public void ExitQuitsTheGame()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.Choose("Exit");

            Assert.True(play.Game.ExitRequested);
        }
    }
}
