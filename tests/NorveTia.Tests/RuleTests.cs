/*
 * Each test checks one rule that the game's jobs rely on: timing of the splash and menus, the
 * level data, the high-score table, name entry, pad slots, weapons, pickups, death, screen shake,
 * particles and engine sounds. Most tests reach a state through Play's menu helpers and then set
 * fields or push screens directly, so one rule can be checked without playing up to it. Some reach
 * into data directly: the level files through the content loader, the shell pool through
 * SpriteManager and the particle pool through the game's services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace NorveTia.Tests
{
    /// <summary>
    /// The rules the jobs rest on.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void SplashMovesOnByItselfAfterFourteenSeconds()
        {
            Play play = new Play();
            // Play's constructor has already run one frame, so after 831 frames in all the splash
            // stays; 20 more make 851, past the 840 frames of fourteen seconds at 60 frames a
            // second, and the storage selection opens.
            play.Frames(14 * 60 - 10);
            Assert.IsType<SplashScreen>(play.Top);
            play.Frames(20);
            Assert.IsType<SelectStorageScreen>(play.Top);
        }

        [Fact]
        public void MenusMoveByPositionSkipLabelsAndWaitFifteenFrames()
        {
            Play play = new Play();
            play.ToMainMenu();
            Menu menu = (Menu)play.Top;

            // Two presses five frames apart move the selection only once, from Single Player to
            // Cooperative, because the second falls inside the fifteen-frame wait after a move.
            GamePad.Send("1 DPadDown");
            GamePad.Send("wait 5");
            GamePad.Send("1 DPadDown");
            play.Frames(10);
            Assert.Equal("Cooperative", menu.MenuEntries[menu.SelectedIndex].Display);

            // Pad waits for the menu delay to run out before pressing, so each of these presses
            // counts.
            play.Pad("1 DPadDown");
            Assert.Equal("Level Select", menu.MenuEntries[menu.SelectedIndex].Display);
            play.Pad("1 DPadUp");
            Assert.Equal("Cooperative", menu.MenuEntries[menu.SelectedIndex].Display);

            // Nothing lies that way: the selection stays.
            play.Pad("1 DPadRight");
            Assert.Equal("Cooperative", menu.MenuEntries[menu.SelectedIndex].Display);
            // Exit is the last entry and nothing lies below it, so Down leaves the selection on
            // Exit instead of wrapping to the top.
            menu.SelectedIndex = menu.MenuEntries.Count - 1;
            play.Pad("1 DPadDown");
            Assert.Equal("Exit", menu.MenuEntries[menu.SelectedIndex].Display);

            // Left of the music selector stands its label; the next entry that way is Back, down
            // at the left.
            play.Screens.AddScreen(new Options("Options", new Vector2(640, 100), null));
            Menu options = (Menu)play.Top;
            play.Pad("1 DPadLeft");
            Assert.Equal("Back", options.MenuEntries[options.SelectedIndex].Display);
        }

        [Fact]
        public void LevelSelectListsNoMoreThanTheGamesLevels()
        {
            Play play = new Play();
            play.ToMainMenu();
            // A won game leaves the count one past the last level.
            Game1.LastLevelUnlocked = 26;
            play.Choose("Level Select");

            // Even with 26 unlocked, only the 25 levels are listed, followed by Back, 26 entries
            // in all.
            Assert.Equal(26, ((Menu)play.Top).MenuEntries.Count);
            Assert.Equal("Level 25", ((Menu)play.Top).MenuEntries[24].Display);
        }

        [Fact]
        public void EveryLevelLoadsAndCountsItsEnemiesAndBosses()
        {
            Play play = new Play();
            foreach (GameLevels levelName in Enum.GetValues(typeof(GameLevels)))
            {
                // Every value of GameLevels must name a level file that loads through the game's
                // content manager.
                Level level = play.Game.Content.Load<Level>("Levels/" + levelName);
                int bosses = 0;
                // Boss data is a run of records whose first entry holds in Z how many entries
                // follow after the next one, so a record whose first Z is 3 fills entries 0 to 4
                // and the next one starts at 5.
                for (int i = 0; i < level.bossDetails.Count; i += (int)level.bossDetails[i].Z + 2)
                {
                    bosses++;
                }
                Assert.Equal(4, level.playerPositions.Count);
                Assert.Equal(level.enemyPositions.Count, level.enemyTypes.Count);
                // The level's enemy total counts each placed enemy plus each boss, and exactly the
                // levels with enum values 4, 9, 14 and so on have one boss.
                Assert.Equal(level.enemyPositions.Count + bosses, level.levNumOfEnemies);
                Assert.Equal((int)levelName % 5 == 4 ? 1 : 0, bosses);
            }
        }

        [Fact]
        public void HighScoresTakeTheTeamScoreAtItsRankAndDropTheLast()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Easy");
            Game1.HighScores = new List<int> { 1000, 800, 500, 300, 100 };
            Game1.HighScoreNames = new List<string> { "ONE", "TWO", "THREE", "FOUR", "FIVE" };

            // A score of 50 is below the last entry of 100, so nothing places and both lists stay
            // unchanged.
            play.Player.score = 50;
            play.Gameplay.updateHighScores();
            Assert.Equal(-1, Game1.newHighScore);
            Assert.Equal(new[] { 1000, 800, 500, 300, 100 }, Game1.HighScores);

            // A score of 900 lands at rank 1: the entries below it move down one and 100 drops
            // off, while the names shift the same way, so rank 1 keeps a copy of TWO until a name
            // is entered.
            play.Player.score = 900;
            play.Gameplay.updateHighScores();
            Assert.Equal(1, Game1.newHighScore);
            Assert.Equal(new[] { 1000, 900, 800, 500, 300 }, Game1.HighScores);
            Assert.Equal(new[] { "ONE", "TWO", "TWO", "THREE", "FOUR" }, Game1.HighScoreNames);
        }

        [Fact]
        public void NameEntryCursorStaysWithinItsTenSlots()
        {
            Play play = new Play();
            play.ToMainMenu();
            // Rank 0 is set by hand and the name entry screen is pushed directly, so the entered
            // name goes to the top of the table.
            Game1.newHighScore = 0;
            play.Screens.AddScreen(new EnterHighScoreScreen("", Vector2.Zero, null));

            // Delete on an empty name does nothing but show the cursor.
            play.Choose("Delete");
            Assert.True(play.Shows("_"));

            // Eleven letters fill the ten slots; the last letter overwrites the tenth slot, so J
            // is replaced by K.
            foreach (string letter in "ABCDEFGHIJK".Select(c => c.ToString()))
            {
                play.Choose(letter);
            }
            Assert.True(play.Shows("ABCDEFGHIK"));
            play.Choose("Delete");
            Assert.True(play.Shows("ABCDEFGHI_"));
            // After two deletes the name is ABCDEFGH, stored as nine characters with the cursor
            // slot dropped, as in the job test on name entry.
            play.Choose("Delete");
            play.Choose("Enter");
            Assert.Equal("ABCDEFGH ", Game1.HighScoreNames[0]);
        }

        [Fact]
        public void ConnectedPadsArePackedIntoTheFirstSlots()
        {
            // Pads 2 and 4 are connected, so their indices 1 and 3 are packed into the first slots
            // and 4 fills the rest.
            MainGameplayScreen game = new MainGameplayScreen(null, new[] { false, true, false, true });

            Assert.Equal(new[] { 1, 3, 4, 4 }, game.PlayerIndices);
            Assert.Equal(2, game.NumberOfPlayers);
        }

        /// <summary>
        /// Counts only player 1's row of the shell pool, across all MAX_SHELLS slots.
        /// </summary>
        static int ShellsInFlight(Play play)
        {
            int count = 0;
            for (int j = 0; j < SpriteManager.MAX_SHELLS; j++)
            {
                if (play.Sprites.playerShells[0, j].IsActive)
                {
                    count++;
                }
            }
            return count;
        }

        [Fact]
        public void WeaponsSpendAmmunitionAndFallBackWhenEmpty()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Easy");
            play.Frames(100);
            Player player = play.Player;
            Texture2D[] parts = play.Sprites.Parts;

            // One pull of the trigger with Parts[3] and two rounds puts two shells in flight,
            // takes the rounds from 2 to 0 and then falls back to the main gun Parts[2].
            player.PrimaryWeapon = parts[3];
            player.PrimaryAmmunition = 2;
            play.Fire();
            Assert.Equal(2, ShellsInFlight(play));
            Assert.Equal(0, player.PrimaryAmmunition);
            Assert.Same(parts[2], player.PrimaryWeapon);

            // With no rounds, Parts[4] adds no shell, the two from the last shot are still in
            // flight, and the gun falls back to Parts[2].
            player.PrimaryWeapon = parts[4];
            player.PrimaryAmmunition = 0;
            play.Fire();
            Assert.Equal(2, ShellsInFlight(play));
            Assert.Same(parts[2], player.PrimaryWeapon);

            // The secondary weapon's last round adds a third shell, and the empty secondary slot
            // then holds no weapon at all.
            player.SecondaryWeapon = parts[5];
            player.SecondaryAmmunition = 1;
            GamePad.Send("1 LeftTrigger 1");
            play.Frames(2);
            Assert.Equal(3, ShellsInFlight(play));
            Assert.Null(player.SecondaryWeapon);
        }

        [Fact]
        public void PickupsHealArmourAndArm()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Easy");
            Player player = play.Player;
            SpriteManager sprites = play.Sprites;
            Sprite pickup = sprites.upgrades[0];

            // Each pickup reuses one upgrade sprite, given the power-up texture of its kind and
            // placed on the player, and must be taken and deactivated within one frame.
            Action<int> take = (int kind) =>
            {
                pickup.mSpriteTexture = sprites.PowerUps[kind];
                pickup.Position = player.Position;
                pickup.IsActive = true;
                pickup.IsVisible = true;
                play.Frames(1);
                Assert.False(pickup.IsActive);
            };

            // From 80 health the first pickup reaches 100; kind 1 raises the maximum to 105 and
            // fills health to it; kind 2 brings armour from 70 to 100.
            player.Health = 80;
            take(0);
            Assert.Equal(100, player.Health);
            take(1);
            Assert.Equal(105, player.MaxHealth);
            Assert.Equal(105, player.Health);
            player.Armor = 70;
            take(2);
            Assert.Equal(100, player.Armor);
            // Kind 4 arms the main gun with Parts[3] and 50 rounds; kind 7 arms the secondary with
            // Parts[6] and 30 rounds.
            take(4);
            Assert.Same(sprites.Parts[3], player.PrimaryWeapon);
            Assert.Equal(50, player.PrimaryAmmunition);
            take(7);
            Assert.Same(sprites.Parts[6], player.SecondaryWeapon);
            Assert.Equal(30, player.SecondaryAmmunition);
        }

        [Fact]
        public void DeathMenuWaitsForEveryTank()
        {
            Play play = new Play();
            GamePad.Send("2 connect");
            play.ToMainMenu();
            play.Choose("Cooperative");
            play.Choose("Easy");

            // With two tanks, one death keeps play running; the death menu opens only once both
            // tanks have zero health.
            play.Player.Health = 0;
            play.Frames(3);
            Assert.IsType<MainGameplayScreen>(play.Top);
            play.Sprites.thePlayers[1].Health = 0;
            play.Frames(3);
            Assert.IsType<DeathMenu>(play.Top);
        }

        [Fact]
        public void QuakeTimeCountsDownAndIsCappedAtForty()
        {
            Play play = new Play();
            play.ToMainMenu();
            // A shake time above forty reads forty after one frame, while a lower time loses one
            // per frame, from 10 to 9.
            play.Screens.QuakeTime = 100;
            play.Frames(1);
            Assert.Equal(40, play.Screens.QuakeTime);
            play.Screens.QuakeTime = 10;
            play.Frames(1);
            Assert.Equal(9, play.Screens.QuakeTime);
        }

        [Fact]
        public void ExplosionParticlesSlowToAStopAndReturnToThePool()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Easy");
            ExplosionParticleSystem fire = (ExplosionParticleSystem)play.Game.Services.GetService(typeof(ExplosionParticleSystem));
            int pool = fire.particles.Length;

            fire.AddParticles(new Vector2(640, 300), 0, MathHelper.TwoPi, 1, 2);
            Particle particle = fire.particles.First(p => p.Active);
            Vector2 start = particle.Velocity;
            // One call takes at least twenty particles from the pool.
            Assert.True(fire.FreeParticleCount <= pool - 20);
            // Acceleration is the starting velocity reversed and divided by the lifetime, so a
            // velocity of (100, 0) with a lifetime of 2 gets (-50, 0) and slows to zero as its
            // life ends.
            Assert.Equal(-start / particle.Lifetime, particle.Acceleration);

            // After 61 frames every particle is back in the pool and this one has lost more than
            // nine tenths of its speed; a second call then takes particles from the pool again.
            play.Frames(61);
            Assert.Equal(pool, fire.FreeParticleCount);
            Assert.True(particle.Velocity.Length() < start.Length() / 10);

            fire.AddParticles(new Vector2(640, 300), 0, MathHelper.TwoPi, 1, 2);
            Assert.True(fire.FreeParticleCount <= pool - 20);
        }

        [Fact]
        public void EngineLoopsFollowTheTanksAndMusicIsNotRestarted()
        {
            Play play = new Play();
            play.ToMainMenu();
            play.StartSinglePlayer("Easy");
            AudioManager audio = play.Audio;

            // At the start the idle engine loop plays; moving the stick switches to the running
            // loop, and the idle loop is stopped or paused.
            Assert.True(audio.TankEngineIdleSoundPlaying);
            Assert.False(audio.TankEngineSoundPlaying);
            GamePad.Send("1 LeftStick 0 1 5");
            play.Frames(4);
            Assert.True(audio.TankEngineSoundPlaying);
            Assert.False(audio.tankEngineIdle.IsPlaying && !audio.tankEngineIdle.IsPaused);

            // The music cues are counted before pausing, so the check shows that pausing pauses
            // both engine loops without queueing the menu music again.
            int played = Cue.Played.Count(c => c == "Tiberium Sun");
            play.Pad("1 Start");
            Assert.False(audio.TankEngineSoundPlaying || audio.TankEngineIdleSoundPlaying);
            Assert.True(audio.tankEngineSound.IsPaused);
            Assert.Equal(played, Cue.Played.Count(c => c == "Tiberium Sun"));
        }
    }
}
