/*
 * Runs a play session: controllers are mapped to player slots, each level's players, enemies,
 * bosses and terrain are loaded into the shared SpriteManager held in cm, and each focused Update
 * advances sprites, scrolls the field, resolves collisions, drives enemy AI, checks level
 * completion and game end, then reads input. Per-slot stat arrays carry player state across
 * loadLevel calls and restore it after death. Pause, death, storage-removed and game-over outcomes
 * are shown by pushing other screens. currentLevel must be set before LoadContent, which fetches
 * cm and loads the first level that Update works on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace NorveTia
{
    /// <summary>
    /// Player slots and the SpriteManager's thePlayers array are matched by position: slot i is
    /// driven by controller PlayerIndices[i], and a stored value of 4 marks an empty slot. Loops
    /// over 0 to NumberOfPlayers − 1 visit exactly the filled slots, because both constructors pack
    /// them at the front.
    /// </summary>
    class MainGameplayScreen : Screen
    {
        // Index of the player who has connected
        public int[] PlayerIndices = new int[4];

        // Number of players
        public int NumberOfPlayers;

        // Number of kills for the given level
        public int killCount;

        // Unique indicator of the current level being played
        public int levelCount;

        // Number of levels in the game
        private int numOfLevels = 25;

        // How long to display the score screen for
        private int showScoreTime = 6;

        // Offset to scroll the top and bottom screen to
        public float upperScrollOffset = 50f;
        /// <summary>
        /// checkCollision keeps player Y at or below upperScrollOffset's value from the top.
        /// lowerScrollOffset defines a bottom band: scroll refuses to move while any active,
        /// visible player has Y above 720 − 250 = 470.
        /// </summary>
        public float lowerScrollOffset = 250f;

        // The tag of the current level being played
        public GameLevels currentLevel;

        // Data for all players
        private int[] Health = new int[4];
        /// <summary>
        /// Stored per-slot stats. loadLevel copies a living player's stats into these arrays at
        /// each level load and, for a slot whose player is inactive or on a restart, writes them
        /// back into the player, so a revived player resumes with what it had at the last level
        /// load where it was alive.
        /// </summary>
        private int[] MaxHealth = new int[4];
        private int[] Armor = new int[4];
        private int[] MaxArmor = new int[4];
        /// <summary>
        /// Weapons are kept as textures; elsewhere in this class a weapon is identified by
        /// comparing its texture against cm.Parts entries.
        /// </summary>
        private Texture2D[] MainWeapon = new Texture2D[4];
        private int[] MainAmmunition = new int[4];
        private Texture2D[] SideWeapon = new Texture2D[4];
        private int[] SideAmmunition = new int[4];
        private int[] Score = new int[4];

        // Indicates if the score screen is being shown
        private bool showScores;

        // The game time the score screen must stop to showing at
        private int endScoreTime;

        // Tempory Random
        private Random random = new Random();

        // Scroll variable
        private float backgroundScroll;

        // Transitioning variables
        private int Progress;
        /// <summary>
        /// Terrain fade state. checkWin sets Progressing on every fifth level; while it is set,
        /// scroll adds each frame's scroll distance to Progress, fading background[1] in until
        /// Progress reaches 721, then copies the new terrain to background[0] and clears both.
        /// </summary>
        private bool Progressing;

        /// <summary>
        /// Win condition flag for game over screen.
        /// </summary>
        private const int WIN = 0;

        /// <summary>
        /// Lose condition for game over screen.
        /// </summary>
        private const int LOSE = 1;

        // Reference to the Sprite Manager
        public SpriteManager cm;

        // Texture and font pointers for high scores
        private SpriteFont testFont;
        /// <summary>
        /// Passed to GameOverScreen when the game is won.
        /// </summary>
        private Texture2D highScoreBack;

        /// <summary>
        /// Shared background for the pause menu, the death menu and the storage-removed screen.
        /// </summary>
        private Texture2D pauseBackground;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MainGameplayScreen(Texture2D background, bool[] Connected)
            : base(background)
        {
            // Packs the connected slots to the front of PlayerIndices and fills the rest with 4.
            // With Connected = {false, true, false, true} the array ends as {1, 3, 4, 4} and
            // NumberOfPlayers is 2. Writing 4 to slot i before writing slot pos cannot erase an
            // earlier entry, since pos never exceeds i. Connected needs at least four entries.
            int pos = 0;
            for (int i = 0; i < 4; ++i)
            {
                PlayerIndices[i] = 4;
                if (Connected[i] == true)
                {
                    PlayerIndices[pos] = i;
                    pos++;
                }
            }
            NumberOfPlayers = pos;
        }

        /// <summary>
        /// Single-controller session: slot 0 gets the given controller and the other three slots
        /// are marked empty with 4.
        /// </summary>
        public MainGameplayScreen(Texture2D background, PlayerIndex singlePlayer)
            : base(background)
        {
            NumberOfPlayers = 1;
            PlayerIndices[0] = (int)singlePlayer;
            PlayerIndices[1] = 4;
            PlayerIndices[2] = 4;
            PlayerIndices[3] = 4;
        }

        /// <summary>
        /// Load screen graphics.
        /// </summary>
        public override void LoadContent(ScreenManager screenManager)
        {
            // load high score screen content
            highScoreBack = screenManager.Game.Content.Load<Texture2D>("Textures/EnterHighScoreBackground");
            pauseBackground = screenManager.Game.Content.Load<Texture2D>("Textures/PauseMenu");
            testFont = screenManager.Game.Content.Load<SpriteFont>("Fonts/Kootenay");

            // Get the main sprite manager
            cm = (SpriteManager)screenManager.Game.Services.GetService(typeof(SpriteManager));
            // The score overlay starts off; checkWin turns it on after each cleared level and
            // updateScores turns it off again.
            cm.showScores = false;

            // The terrain index is the level number divided by 5 with integer division, plus 2:
            // levels 0–4 use Terrain[2], 5–9 use Terrain[3], and so on. checkWin uses the same
            // formula when the level advances, while Terrain[0] and Terrain[1] are used for
            // terrain features in loadLevel.
            cm.currentTerrain = (int)currentLevel / 5 + 2;

            // Both background layers start with the same texture, so nothing visible changes until
            // checkWin gives background[1] a different one and scroll fades it in.
            cm.background[0].mSpriteTexture = cm.Terrain[cm.currentTerrain];
            cm.background[1].mSpriteTexture = cm.Terrain[cm.currentTerrain];

            // Initialize background x and y to zero
            cm.background[0].Source.Location = new Point(0, 0);
            // Source rectangles start at the top-left; scroll then sets their Y from the
            // accumulated backgroundScroll.
            cm.background[1].Source.Location = new Point(0, 0);

            // Load the level
            loadLevel(screenManager.Game.Content, false);

            // Make the players for this session visible and load their textures/initialize stats
            for (int i = 0; i < 4; i++)
            {
                // Only filled slots get a visible player. Visibility matters later: loadLevel
                // skips invisible players, and checkEndGame counts only active and visible ones as
                // alive.
                if (PlayerIndices[i] != 4)
                {
                    cm.thePlayers[i].IsVisible = true;
                }
                else
                {
                    cm.thePlayers[i].IsVisible = false;
                }
            }

            // Initialize Inventories
            for (int j = 0; j < 4; j++)
            {
                // Starting stats for every slot. They are what loadLevel writes back into a player
                // that is inactive, or into every player on a restart, until a later load of a
                // living player overwrites them.
                Health[j] = 100;
                MaxHealth[j] = 100;
                Armor[j] = 50;
                MaxArmor[j] = 100;
                // The starting main weapon is the texture in cm.Parts[2]; there is no side weapon
                // and no side ammunition.
                MainWeapon[j] = cm.Parts[2];
                MainAmmunition[j] = 100;
                SideWeapon[j] = null;
                SideAmmunition[j] = 0;
                Score[j] = 0;
            }

            // Make hidden sprites unhidden
            cm.unhideManger(NumberOfPlayers);

            // Load the rest of the content
            base.LoadContent(screenManager);
        }

        /// <summary>
        /// Input manager.
        /// </summary>
        public override void HandleInput()
        {
            // Get a pointer to the input manager
            InputManager input = (InputManager)this.ScreenManager.Game.Services.GetService(typeof(InputManager));
            AudioManager audio = (AudioManager)this.ScreenManager.Game.Services.GetService(typeof(AudioManager));

            // Hands the InputManager this screen's array object itself, so it reads controllers by
            // slot in the same order as the players.
            input.PlayerIndices = this.PlayerIndices;

            // check if the start button has been pressed.  If so, 
            // pause the game
            for (int i = 0; i < 4; i++)
            {
                if (PlayerIndices[i] != 4)
                {
                    // Evaluated as (Start down and pad connected) or (pad connected last frame but
                    // not now) or Guide visible. The Guide test does not depend on the slot, so
                    // while the Guide is open the first filled slot opens the pause menu.
                    if (input.GamePads[PlayerIndices[i]].IsButtonDown(Buttons.Start) && GamePad.GetState((PlayerIndex)PlayerIndices[i]).IsConnected
                        || (input.GamePadsPrev[PlayerIndices[i]].IsConnected == true && input.GamePads[PlayerIndices[i]].IsConnected == false)
                        || Guide.IsVisible)
                    {
                        // Before pausing, the music is switched to the "Tiberium Sun" track and
                        // any running tank engine loop is paused rather than stopped.
                        audio.playMusic("Tiberium Sun");
                        if (audio.TankEngineIdleSoundPlaying == true)
                        {
                            audio.tankEngineIdle.Pause();
                        }
                        if (audio.TankEngineSoundPlaying == true)
                        {
                            audio.tankEngineSound.Pause();
                        }
                        // playerLeft tells PauseMenu whether this pause came from the pad being
                        // unplugged rather than from Start or the Guide.
                        bool playerLeft = false;
                        if (input.GamePads[PlayerIndices[i]].IsConnected == false)
                        {
                            playerLeft = true;
                        }
                        // PauseMenu receives the controller that triggered the pause, the
                        // SpriteManager and this screen.
                        this.ScreenManager.AddScreen(new PauseMenu("Paused",
                            new Vector2(640,135), pauseBackground, (PlayerIndex)PlayerIndices[i], cm, this, playerLeft));
                        // Stops after the first slot that triggers, so a single frame adds at most
                        // one pause menu.
                        break;
                    }
                }

            }

            // SpriteManager input handling runs on every call, including a frame in which a pause
            // menu was just added.
            cm.handleInput(input);
        }

        /// <summary>
        /// main game update method.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Nothing advances while HasFocus is false. The order matters: sprites move, the field
            // scrolls, collisions push objects back and apply damage, AI picks actions, then level
            // completion, score display and game end are checked against those results, and input
            // is read last.
            if (HasFocus)
            {
                // The storage check runs only when saving is enabled, and relies on
                // Game1.StorageDevice being set in that case.
                if (Game1.isSaving == true)
                {
                    checkStorageRemoved();
                }
                // Run the SpriteManager update
                cm.Update(gameTime);

                // Run the scrolling
                scroll();

                // Check collisions
                checkCollision();

                // Handle enemy AI
                handleAI();

                // Check if the player has won
                checkWin(gameTime);

                // update scores variable (to hold the screen)
                updateScores(gameTime);

                // check if game over
                checkEndGame();

                // Call handleInput
                HandleInput();
            }
        }

        public void checkStorageRemoved()
        {
            // Triggers on every focused frame in which the device reads as disconnected; it pauses
            // engine sounds the same way HandleInput does before pushing StorageRemovedScreen.
            if (Game1.StorageDevice.IsConnected == false)
            {

                AudioManager audio = (AudioManager)this.ScreenManager.Game.Services.GetService(typeof(AudioManager));
                audio.playMusic("Tiberium Sun");
                if (audio.TankEngineIdleSoundPlaying == true)
                {
                    audio.tankEngineIdle.Pause();
                }
                if (audio.TankEngineSoundPlaying == true)
                {
                    audio.tankEngineSound.Pause();
                }
                this.ScreenManager.AddScreen(new StorageRemovedScreen("", Vector2.Zero, pauseBackground, true));
            }
        }

        /// <summary>
        /// call Draw on SpriteManager
        /// </summary>
        public override void Draw(SpriteBatch spriteBatch, GameTime gameTime)
        {
            // Sprites are drawn only while focused; base.Draw runs either way.
            if (HasFocus)
            {
                // Draw all the sprites
                cm.Draw(gameTime);
            }

            base.Draw(spriteBatch, gameTime);
        }

        /// <summary>
        /// check if the endgame conditions are met
        /// </summary>
        public void checkEndGame()
        {
            // The session counts as lost when no slot, filled or not, holds a player that is both
            // active and visible; unused slots were made invisible by LoadContent.
            bool dead = true;
            int condition = LOSE;

            for (int i = 0; i < 4; i++)
            {
                if (cm.thePlayers[i].IsActive && cm.thePlayers[i].IsVisible == true)
                {
                    dead = false;
                }
            }

            // levelCount rises by one on each loadLevel call, the first load making it 1. Starting
            // at level 0 with no other loads, clearing level 24 makes checkWin reload it as the
            // 26th call, which equals numOfLevels + 1 and ends the game as a win even if players
            // are alive.
            if (levelCount == numOfLevels + 1)
            {
                dead = true;
                condition = WIN;
            }

            if (dead)
            {
                AudioManager audio = (AudioManager)this.ScreenManager.Game.Services.GetService(typeof(AudioManager));
                if (audio.TankEngineIdleSoundPlaying == true)
                {
                    audio.tankEngineIdle.Pause();
                }
                if (audio.TankEngineSoundPlaying == true)
                {
                    audio.tankEngineSound.Pause();
                }
                // A win records the team score first; Game1.newHighScore of -1 means it did not
                // place, and GameOverScreen is told through its bool argument whether a new entry
                // was made.
                if (condition == WIN)
                {
                    updateHighScores();
                    if (Game1.newHighScore == -1)
                    {
                        // This screen exits before the game-over screen is pushed.
                        ScreenManager.ExitScreen();
                        ScreenManager.AddScreen(
                            new GameOverScreen(new Vector2(640, 100), cm.background[0].mSpriteTexture, false, highScoreBack));
                    }
                    else
                    {
                        ScreenManager.ExitScreen();
                        ScreenManager.AddScreen(
                            new GameOverScreen(new Vector2(640,100), cm.background[0].mSpriteTexture, true, highScoreBack));
                    }
                }
                else
                {
                    // On a loss every particle in both explosion systems is marked inactive and
                    // queued as free before the death menu appears. DeathMenu gets the
                    // SpriteManager and this screen, and this screen is not exited.
                    ExplosionParticleSystem parts = (ExplosionParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionParticleSystem));
                    ExplosionSmokeParticleSystem smokeparts = (ExplosionSmokeParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionSmokeParticleSystem));
                    foreach (Particle particle in parts.particles)
                    {
                        particle.Active = false;
                        parts.freeParticles.Enqueue(particle);
                    }
                    foreach (Particle particle in smokeparts.particles)
                    {
                        particle.Active = false;
                        smokeparts.freeParticles.Enqueue(particle);
                    }
                    ScreenManager.AddScreen(new DeathMenu("", Vector2.Zero, pauseBackground, cm, this));
                }
                // hideManager runs for both outcomes, after the next screen has been added.
                cm.hideManager();
            }
        }

        /// <summary>
        /// change levels
        /// </summary>
        public void loadLevel(Microsoft.Xna.Framework.Content.ContentManager currentContent, bool restart)
        {
            // Entries stay false except for slots whose player is being revived from zero health.
            bool[] reposition = new bool[4]; // Out of bound reposition vairables

            // Load the new level
            Level newLevel = currentContent.Load<Level>("Levels/" + currentLevel.ToString());
            // levelCount is raised before the unlock test, so the first load of a session records
            // at least 1 in LastLevelUnlocked. The level asset itself is looked up by
            // currentLevel's enum name under Levels/.
            levelCount++;

            // Check for save update
            if (Game1.LastLevelUnlocked < levelCount)
            {
                // Progress is saved only when this load goes beyond the furthest level recorded so
                // far and saving is enabled; SaveHighScores also rewrites both score files.
                Game1.LastLevelUnlocked = levelCount;
                if (Game1.isSaving == true)
                {
                    SaveHighScores();
                }
            }

            // Load the new player positions (if the player is alive)
            for (int i = 0; i < 4; i++)
            {
                reposition[i] = false;

                if (PlayerIndices[i] != 4)
                {
                    // A slot is handled only if its controller is connected and its player
                    // visible. A living player outside a restart has its current stats stored and
                    // keeps its position; otherwise, since the else-if is the exact complement,
                    // the stored stats are written back and the player is placed at its slot's
                    // start point for this level and made active.
                    if (GamePad.GetState((PlayerIndex)PlayerIndices[i]).IsConnected && cm.thePlayers[i].IsVisible == true)
                    {
                        if (cm.thePlayers[i].IsActive && !restart)
                        {
                            MaxHealth[i] = cm.thePlayers[i].MaxHealth;
                            Health[i] = cm.thePlayers[i].Health;
                            Armor[i] = cm.thePlayers[i].Armor;
                            MaxArmor[i] = cm.thePlayers[i].MaxArmor;
                            MainWeapon[i] = cm.thePlayers[i].PrimaryWeapon;
                            MainAmmunition[i] = cm.thePlayers[i].PrimaryAmmunition;
                            SideWeapon[i] = cm.thePlayers[i].SecondaryWeapon;
                            SideAmmunition[i] = cm.thePlayers[i].SecondaryAmmunition;
                            Score[i] = cm.thePlayers[i].score;
                        }
                        else if (!cm.thePlayers[i].IsActive || restart)
                        {
                            // Reset player values
                            cm.thePlayers[i].MaxHealth = MaxHealth[i];
                            // A player at zero health is flagged so the pass below can move it off
                            // anything overlapping its start point.
                            if (cm.thePlayers[i].Health == 0)
                            {
                                reposition[i] = true;
                            }
                            cm.thePlayers[i].Health = Health[i];
                            cm.thePlayers[i].Armor = Armor[i];
                            cm.thePlayers[i].MaxArmor = MaxArmor[i];
                            cm.thePlayers[i].PrimaryWeapon = MainWeapon[i];
                            cm.thePlayers[i].PrimaryAmmunition = MainAmmunition[i];
                            cm.thePlayers[i].SecondaryWeapon = SideWeapon[i];
                            cm.thePlayers[i].SecondaryAmmunition = SideAmmunition[i];
                            // Hull and turret rotation are reset to 0 for a placed player.
                            cm.thePlayers[i].Rotation = 0;
                            cm.thePlayers[i].TurretRotation = 0;
                            cm.thePlayers[i].score = Score[i];
                            cm.thePlayers[i].Position = newLevel.playerPositions[i];
                            cm.thePlayers[i].IsActive = true;
                        }
                    }
                }
            }

            // Reposition dead players
            for (int i = 0; i < 4; i++)
            {
                bool collisionDetected = false;

                if (reposition[i])
                {
                    // Pushes a flagged player 100 pixels down per try until its bounding sphere
                    // meets no active, visible terrain feature and no other active, visible
                    // player. Example: at Y 600 touching a rock it is tested at 700, then 800,
                    // stopping at the first clear spot. The features tested are those already in
                    // cm.TerrainFeatures; this level's own features are appended later in this
                    // method.
                    do
                    {
                        collisionDetected = false;
                        BoundingSphere PlayerBS = new BoundingSphere(
                            new Vector3(cm.thePlayers[i].Position, 0), cm.thePlayers[i].BoundingRadius);

                        // loop through terrain features
                        foreach (Sprite Sprite in cm.TerrainFeatures)
                        {
                            if (Sprite.IsActive && Sprite.IsVisible)
                            {
                                // check if the player and feature collide
                                BoundingSphere featureBS = new BoundingSphere(
                                new Vector3(Sprite.Position, 0), Sprite.BoundingRadius);

                                if (PlayerBS.Intersects(featureBS))
                                {
                                    collisionDetected = true;
                                    break;
                                }
                            }
                        }

                        // The player check is skipped once a terrain hit is already found, since
                        // the position moves either way.
                        for (int j = 0; j < 4 && !collisionDetected; j++)
                        {
                            if (cm.thePlayers[j].IsActive && cm.thePlayers[j].IsVisible 
                                && i != j)
                            {
                                BoundingSphere tempPlayerBS = new BoundingSphere(
                                  new Vector3(cm.thePlayers[j].Position, 0), cm.thePlayers[j].BoundingRadius);

                                if (PlayerBS.Intersects(tempPlayerBS))
                                {
                                    collisionDetected = true;
                                    break;
                                }
                            }
                        }

                        if (collisionDetected)
                        {
                            // Y grows downward on screen, so this moves the player toward the
                            // bottom.
                            cm.thePlayers[i].Position.Y += 100;
                        }
                    } while (collisionDetected);
                }
            }
            // Load the number of enemies in the current level
            cm.numOfEnemiesInLevel = newLevel.levNumOfEnemies;

            // Make the enemies from the given lists
            for (int i = 0; i < newLevel.enemyPositions.Count; i++)
            {
                // Each regular enemy of type t is built from textures cm.Parts[2t + 9],
                // cm.Parts[2t + 8] and cm.Parts[t + 2]; for type 1 that is Parts[11], Parts[10]
                // and Parts[3]. The entry at index i is replaced, so regular enemies occupy the
                // first enemyPositions.Count entries.
                cm.Enemies[i] = new Enemy(cm,
                                          cm.Parts[(newLevel.enemyTypes[i] * 2) + 9],
                                          cm.Parts[(newLevel.enemyTypes[i] * 2) + 8],
                                          cm.Parts[(newLevel.enemyTypes[i]) + 2],
                                          10, newLevel.enemyPositions[i],
                                          MathHelper.ToRadians(180), 2, 1);
                // Enemies start visible but inactive; scroll activates each one once its Y passes
                // −20, so enemies placed above the screen wait there.
                cm.Enemies[i].IsActive = false;
                cm.Enemies[i].IsVisible = true;
                // The weapon origin sits at the horizontal centre and three quarters down the
                // weapon texture; a 32 × 64 texture gives (16, 48).
                cm.Enemies[i].WeaponOrigin.X = cm.Enemies[i].Weapon.Width / 2f;
                cm.Enemies[i].WeaponOrigin.Y = cm.Enemies[i].Weapon.Height * 3f / 4f;
                // Base health rises with the player count: type 0 with three players gets 40 + 10
                // × 2 = 60. Types outside 0–5 keep whatever health the Enemy constructor gave them
                // before the scaling below.
                switch (newLevel.enemyTypes[i])
                {
                    case 0:
                        cm.Enemies[i].Health = cm.Enemies[i].MaxHealth = 40 + 10 * (NumberOfPlayers - 1);
                        break;
                    case 1:
                        cm.Enemies[i].Health = cm.Enemies[i].MaxHealth = 50 + 12 * (NumberOfPlayers - 1);
                        break;
                    case 2:
                        cm.Enemies[i].Health = cm.Enemies[i].MaxHealth = 30 + 8 * (NumberOfPlayers - 1);
                        break;
                    case 3:
                        cm.Enemies[i].Health = cm.Enemies[i].MaxHealth = 20 + 5 * (NumberOfPlayers - 1);
                        break;
                    case 4:
                        cm.Enemies[i].Health = cm.Enemies[i].MaxHealth = 50 + 12 * (NumberOfPlayers - 1);
                        break;
                    case 5:
                        cm.Enemies[i].Health = cm.Enemies[i].MaxHealth = 60 + 15 * (NumberOfPlayers - 1);
                        break;
                }
                // Health is then scaled by Game1.Difficulty / 2 and truncated: 60 at difficulty 3
                // becomes 90, at difficulty 2 stays 60, at difficulty 1 becomes 30. Health and
                // MaxHealth end equal.
                cm.Enemies[i].Health = cm.Enemies[i].MaxHealth = (int)(((float)cm.Enemies[i].Health * (float)Game1.Difficulty) / 2.0f);
            }

            // Make the bosses, placed after the regular enemies
            int enemyIndex = newLevel.enemyPositions.Count;
            // bossDetails is a flat list of records: entry i holds the boss position in X and Y
            // and its turret count in Z, entry i + 1 holds three type values, and the next
            // turret-count entries each hold a turret position and turret type. On the inner
            // loop's last pass i is advanced by turretCount + 1 and the outer ++i adds one more,
            // landing on the next record: a boss with 2 turrets at entries 0–3 moves i to 4.
            for (int i = 0; i < newLevel.bossDetails.Count; i++)
            {
                List<Vector2> turretPositions = new List<Vector2>();
                List<int> turretTypes = new List<int>();
                Vector2 bossPosition = new Vector2(newLevel.bossDetails[i].X, newLevel.bossDetails[i].Y);
                Vector3 bossTypes = newLevel.bossDetails[i + 1];
                int turretCount = (int)newLevel.bossDetails[i].Z;
                for (int j = 2; j <= turretCount + 1; j++)
                {
                    turretPositions.Add(new Vector2(newLevel.bossDetails[i + j].X, newLevel.bossDetails[i + j].Y));
                    turretTypes.Add((int)newLevel.bossDetails[i + j].Z);
                    if (j > turretCount)
                    {
                        i += j;
                    }
                }
                // Bosses are stored in cm.Enemies right after the regular enemies. The constructor
                // receives cm.Parts[type X], the turret lists, 200 + 50 × (players − 1) (300 for
                // three players), type Y, and 0 when type X is above 25 or 1 otherwise.
                cm.Enemies[enemyIndex] = new Boss(cm, cm.Parts[(int)bossTypes.X],
                    turretTypes, turretPositions, 2, (200 + 50 * (NumberOfPlayers - 1)), (int)bossTypes.Y,
                    (bossTypes.X > 25 ? 0 : 1.0f));
                // Type Z selects turret and weapon textures with the same formulas as regular
                // enemies, Parts[2Z + 9] and Parts[Z + 2]. Whether handleAI drives a boss depends
                // on levNumOfEnemies, because its loop stops at numOfEnemiesInLevel.
                Boss b = (Boss)cm.Enemies[enemyIndex];
                b.Turret = cm.Parts[((int)bossTypes.Z * 2) + 9];
                // Width / 2 and Height * 3 / 4 are integer divisions here, done before conversion:
                // a 45 × 50 texture gives (22, 37).
                b.TurretOrigin = new Vector2(b.Turret.Width / 2, b.Turret.Height * 3 / 4);
                b.Weapon = cm.Parts[(int)bossTypes.Z + 2];
                b.WeaponOrigin = new Vector2(b.Weapon.Width / 2, b.Weapon.Height * 3 / 4);
                b.Position = bossPosition;
                enemyIndex++;
            }

            for (int i = 0; i < newLevel.terrainPositions.Count; i++)
            {
                // Each feature randomly gets Terrain[0] or Terrain[1]; features from earlier
                // levels are not cleared here, so new ones are appended to the existing list.
                int terrainType = random.Next() % 2;
                float scale = 1.5f;
                // (int)scale truncates 1.5 to 1, so the last constructor argument is 15 while the
                // Scale property set below is 1.5.
                cm.TerrainFeatures.Add(new Sprite(cm, cm.Terrain[terrainType],
                                                                newLevel.terrainPositions[i], 50, 15 * (int)scale));
                cm.TerrainFeatures[cm.TerrainFeatures.Count - 1].Scale = scale;
            }
        }

        /// <summary>
        /// check collisions on sprites (players, enemies, terrain, and projectiles)
        /// </summary>
        public void checkCollision()
        {
            // Pull in the particle system objects
            ExplosionParticleSystem parts =
                (ExplosionParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionParticleSystem));
            // Collisions are resolved in four passes: each filled slot's player against the field
            // edges, upgrades, terrain, enemies and other players; each active enemy against
            // player shells, terrain, other enemies and players; enemy shells against terrain and
            // players; and player shells against terrain. Earlier passes see corrections made by
            // later ones only on the next frame.
            ExplosionSmokeParticleSystem smokeparts =
                (ExplosionSmokeParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionSmokeParticleSystem));

            AudioManager audio = (AudioManager)this.ScreenManager.Game.Services.GetService(typeof(AudioManager));

            // Check player-level collision
            for (int i = 0; i < NumberOfPlayers; i++)
            {
                Player currentPlayer = cm.thePlayers[i];
                if (currentPlayer.IsActive && currentPlayer.IsVisible)
                {
                    // check if he's off the play field
                    if (currentPlayer.Position.X < (currentPlayer.Height * currentPlayer.Scale) / 2)
                    {
                        // The player is first held at half its scaled height from the left edge,
                        // then the next test bounds both sides with a 50-pixel margin: with
                        // BoundingRadius 20 and Scale 1, X stays within 70 to 1210 on the
                        // 1280-wide field.
                        currentPlayer.Position = new Vector2(currentPlayer.Height * currentPlayer.Scale / 2, currentPlayer.Position.Y);
                    }
                    if (currentPlayer.Position.X > 1280 - 50 - ((currentPlayer.BoundingRadius * currentPlayer.Scale)))
                    {
                        currentPlayer.Position = new Vector2(1280 - 50 - (currentPlayer.BoundingRadius * currentPlayer.Scale), currentPlayer.Position.Y);
                    }
                    else if (currentPlayer.Position.X < (currentPlayer.BoundingRadius * currentPlayer.Scale) + 50)
                    {
                        currentPlayer.Position = new Vector2((currentPlayer.BoundingRadius * currentPlayer.Scale) + 50, currentPlayer.Position.Y);
                    }
                    // Vertically the player stays between upperScrollOffset and 720 minus half its
                    // scaled height; a 40-pixel-high player at scale 1 is held between 50 and 700.
                    if (currentPlayer.Position.Y < upperScrollOffset)
                    {
                        currentPlayer.Position = new Vector2(currentPlayer.Position.X, upperScrollOffset);
                    }
                    if (currentPlayer.Position.Y > 720 - ((currentPlayer.Height * currentPlayer.Scale) / 2))
                    {
                        currentPlayer.Position = new Vector2(currentPlayer.Position.X, 720 - ((currentPlayer.Height * currentPlayer.Scale) / 2));
                    }

                    // Create a bounding sphere for the current player
                    BoundingSphere playerBS =
                        new BoundingSphere(new Vector3(currentPlayer.Position, 0), currentPlayer.BoundingRadius);

                    // Check for upgrade collission
                    for (int j = 0; j < 10; j++)
                    {
                        // The upgrade pool has 10 entries; a pickup goes to the first player in
                        // slot order who touches it, then is hidden and deactivated so later
                        // players cannot take it.
                        Sprite currentUpgrade = cm.upgrades[j];
                        if (currentUpgrade.IsVisible && currentUpgrade.IsActive)
                        {
                            BoundingSphere upgradeBS =
                                new BoundingSphere(new Vector3(currentUpgrade.Position, 0), currentUpgrade.BoundingRadius);
                            if (playerBS.Intersects(upgradeBS))
                            {
                                // The effect depends on which PowerUps texture the pickup shows: 0
                                // heals 50 up to the maximum, 1 raises maximum health by 5 and
                                // refills it, 2 adds 50 armor up to its maximum, 3 raises maximum
                                // armor by 5 and refills it, 4 and 5 set the main weapon to
                                // Parts[3] with 50 rounds or Parts[4] with 25, and 6 to 8 set the
                                // side weapon to Parts[5], Parts[6] or Parts[7] with 100, 30 or
                                // 100 rounds. Any other texture gives nothing but is still
                                // consumed.
                                if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[0]))
                                {
                                    currentPlayer.Health += 50;
                                    if (currentPlayer.Health > currentPlayer.MaxHealth)
                                    {
                                        currentPlayer.Health = currentPlayer.MaxHealth;
                                    }
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[1]))
                                {
                                    currentPlayer.MaxHealth += 5;
                                    currentPlayer.Health = currentPlayer.MaxHealth;
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[2]))
                                {
                                    currentPlayer.Armor += 50;
                                    if (currentPlayer.Armor > currentPlayer.MaxArmor)
                                    {
                                        currentPlayer.Armor = currentPlayer.MaxArmor;
                                    }
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[3]))
                                {
                                    currentPlayer.MaxArmor += 5;
                                    currentPlayer.Armor = currentPlayer.MaxArmor;
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[4]))
                                {
                                    currentPlayer.PrimaryWeapon = cm.Parts[3];
                                    currentPlayer.PrimaryAmmunition = 50;
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[5]))
                                {
                                    currentPlayer.PrimaryWeapon = cm.Parts[4];
                                    currentPlayer.PrimaryAmmunition = 25;
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[6]))
                                {
                                    currentPlayer.SecondaryWeapon = cm.Parts[5];
                                    currentPlayer.SecondaryAmmunition = 100;
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[7]))
                                {
                                    currentPlayer.SecondaryWeapon = cm.Parts[6];
                                    currentPlayer.SecondaryAmmunition = 30;
                                }
                                else if (currentUpgrade.mSpriteTexture.Equals(cm.PowerUps[8]))
                                {
                                    currentPlayer.SecondaryWeapon = cm.Parts[7];
                                    currentPlayer.SecondaryAmmunition = 100;
                                }

                                currentUpgrade.IsVisible = false;
                                currentUpgrade.IsActive = false;
                            }
                        }
                    }

                    // check player-features collision
                    foreach(Sprite terFeature in cm.TerrainFeatures)
                    {
                        if (terFeature.IsActive && terFeature.IsVisible)
                        {
                            // create a bounding sphere for the current terrain feature
                            BoundingSphere terrainBS =
                                new BoundingSphere(new Vector3(terFeature.Position, 0), terFeature.BoundingRadius);

                            // check if the player and terrain feature collide
                            if (playerBS.Intersects(terrainBS))
                            {
                                // Find the vector between the players both object and check which angle
                                //  between the vectors is less than 90 degrees. If the angle is less than
                                //  90 degrees, move away by the lowest movement value.
                                Vector2 relativeLocation = terFeature.Position - currentPlayer.Position;
                                Vector2 directionVector = currentPlayer.Direction;

                                float distance = relativeLocation.Length();
                                // Push-back undoes one step of movement only when the player is
                                // heading into the obstacle: the angle between Direction and the
                                // obstacle is under 90° while MovementRate is positive, or over
                                // 90° while it is negative. Example: obstacle straight ahead,
                                // angle 0, rate 3, so the player steps back by 3 × Direction.
                                // Moving away leaves the position untouched, so overlapping
                                // objects can separate.
                                float angle = (float)Math.Acos(Vector2.Dot(relativeLocation, directionVector) / (distance * directionVector.Length()));
                                if (angle < MathHelper.ToRadians(90) && currentPlayer.MovementRate > 0)
                                {
                                    currentPlayer.Position -= currentPlayer.Direction * currentPlayer.MovementRate;
                                }
                                else if (angle > MathHelper.ToRadians(90) && currentPlayer.MovementRate < 0)
                                {
                                    currentPlayer.Position -= currentPlayer.Direction * currentPlayer.MovementRate;
                                }
                            }
                        }
                    }

                    // Check player-enemy collision
                    foreach(Enemy currentEnemy in cm.Enemies)
                    {
                        if (currentEnemy.IsActive && currentEnemy.IsVisible)
                        {
                            // create a bounding sphere for the current enemy
                            BoundingSphere enBS =
                                new BoundingSphere(new Vector3(currentEnemy.Position, 0), currentEnemy.BoundingRadius);

                            // check if the player and enemy collide
                            if (playerBS.Intersects(enBS))
                            {
                                // Find the vector between the players both object and check which angle
                                //  between the vectors is less than 90 degrees. If the angle is less than
                                //  90 degrees, move away by the lowest movement value.
                                Vector2 relativeLocation = currentEnemy.Position - currentPlayer.Position;
                                Vector2 directionVector = currentPlayer.Direction;

                                float distance = relativeLocation.Length();
                                // If the centres coincide the angle cannot be computed, so
                                // threshhold stays at 10 radians; that counts as more than 90°,
                                // and only a reversing player is pushed back.
                                float threshhold = 10.0f;
                                if (distance != 0)
                                {
                                    threshhold = (float)Math.Acos(Vector2.Dot(relativeLocation, directionVector) / (distance * directionVector.Length()));
                                }

                                if (threshhold < MathHelper.ToRadians(90) && currentPlayer.MovementRate > 0)
                                {
                                    currentPlayer.Position -= currentPlayer.Direction * currentPlayer.MovementRate;
                                }
                                else if (threshhold > MathHelper.ToRadians(90) && currentPlayer.MovementRate < 0)
                                {
                                    currentPlayer.Position -= currentPlayer.Direction * currentPlayer.MovementRate;
                                }
                            }
                        }
                    }

                    // Check player player collision

                    for (int j = 0; j < NumberOfPlayers; j++)
                    {
                        // Only player i is corrected here; player j gets its own correction when
                        // the outer loop reaches it.
                        if (j != i && cm.thePlayers[j].IsVisible && cm.thePlayers[j].IsActive)
                        {
                            // create a bounding sphere for the other player
                            BoundingSphere playerBS2 =
                                new BoundingSphere(new Vector3(cm.thePlayers[j].Position, 0), cm.thePlayers[j].BoundingRadius);

                            // check if the two players collide
                            if (playerBS.Intersects(playerBS2) && cm.thePlayers[j].IsVisible
                                && cm.thePlayers[j].IsActive)
                            {
                                // Find the vector between the players both object and check which angle
                                //  between the vectors is less than 90 degrees. If the angle is less than
                                //  90 degrees, move away by the lowest movement value.
                                Vector2 relativeLocation = cm.thePlayers[j].Position - currentPlayer.Position;
                                Vector2 directionVector = currentPlayer.Direction;

                                float distance = relativeLocation.Length();
                                float angle = (float)Math.Acos(Vector2.Dot(relativeLocation, directionVector) / (distance * directionVector.Length()));
                                if (angle < MathHelper.ToRadians(90) && currentPlayer.MovementRate > 0)
                                {
                                    currentPlayer.Position -= currentPlayer.Direction * currentPlayer.MovementRate;
                                }
                                else if (angle > MathHelper.ToRadians(90) && currentPlayer.MovementRate < 0)
                                {
                                    currentPlayer.Position -= currentPlayer.Direction * currentPlayer.MovementRate;
                                }
                            }
                        }
                    }
                }
            }

            // Check enemy-projectile collisions

            foreach (Enemy e in cm.Enemies)
            {
                // create a bounding sphere for the current enemy
                if (e.IsActive && e.IsVisible)
                {
                    // Each active enemy is tested against the 40-shell pool of all four slots; the
                    // inner loop stops as soon as the enemy's health is no longer positive.
                    BoundingSphere current_enemyBS =
                        new BoundingSphere(new Vector3(e.Position, 0), e.BoundingRadius);

                    // loop through player shells
                    for (int i = 0; i < 4; i++)
                    {
                        for (int j = 0; j < 40 && e.Health > 0; j++)
                        {
                            if (cm.playerShells[i, j].IsActive && cm.playerShells[i, j].IsVisible)
                            {
                                // check if the shell and enemy collide
                                BoundingSphere shellBS = new BoundingSphere(
                                   new Vector3(cm.playerShells[i, j].Position, 0), cm.playerShells[i, j].BoundingRadius);

                                if (current_enemyBS.Intersects(shellBS))
                                {
                                    if (e.GetType() != typeof(Boss))
                                    {
                                        //
                                        // Subtract the Shells health from the enemies,
                                        // and the enemies health from the Shells.
                                        //
                                        int tempHealth = e.Health;
                                        // A hit trades health both ways: shell 20 against enemy 15
                                        // leaves the enemy at −5 and the shell at 5. Score uses
                                        // the shell's health before it is reduced, times the
                                        // shooter's health divided by 25 in integer steps, so a
                                        // shooter at 90 health earns 20 × 3 = 60 and one below 25
                                        // earns nothing.
                                        e.Health -= cm.playerShells[i, j].Health;
                                        cm.thePlayers[i].score += cm.playerShells[i, j].Health * (cm.thePlayers[i].Health / 25);
                                        cm.playerShells[i, j].Health -= tempHealth;


                                        // create an explosion at the shell
                                        smokeparts.AddParticles(cm.playerShells[i, j].Position, 0, 2 * (float)Math.PI, 1, 2);
                                        parts.AddParticles(cm.playerShells[i, j].Position, 0, 2 * (float)Math.PI, 1, 2);
                                        // A surviving enemy ends the shell loop for this slot, so
                                        // each slot can damage an ordinary enemy with at most one
                                        // shell per frame; the next slot's shells are still
                                        // tested.
                                        if (e.Health > 0)
                                        {
                                            break;
                                        }
                                        // A kill adds MaxHealth times the same factor: a 40-health
                                        // enemy killed by a shooter at 90 health adds 120 more.
                                        cm.thePlayers[i].score += e.MaxHealth * (cm.thePlayers[i].Health / 25);
                                        killCount++;
                                        audio.playTrack("explosion");
                                        // A kill drops a pickup 70% of the time, into the first
                                        // inactive upgrade entry; if all 10 are in use, nothing
                                        // drops.
                                        if ((random.Next() % 100) < 70)
                                        {
                                            for (int k = 0; k < 10; k++)
                                            {
                                                if (!cm.upgrades[k].IsActive)
                                                {
                                                    cm.upgrades[k].IsActive = true;
                                                    cm.upgrades[k].IsVisible = true;
                                                    cm.upgrades[k].Scale = 2;
                                                    cm.upgrades[k].Position = e.Position;
                                                    // upgradeNumber is 0–7: 0–3 give PowerUps[0] to [3]
                                                    // directly, while 4–7 give a weapon pickup chosen by
                                                    // the enemy's turret texture, except that a shotgun
                                                    // enemy gives PowerUps[0] to [3] again. A turret
                                                    // matching none of the listed parts leaves the entry
                                                    // with the texture it had before.
                                                    int upgradeNumber = random.Next() % 8;
                                                    if (upgradeNumber >= 4)
                                                    {
                                                        if (e.Turret.Equals(cm.Parts[9])) // Shotgun Enemy
                                                        {
                                                            cm.upgrades[k].mSpriteTexture = cm.PowerUps[upgradeNumber - 4];
                                                        }
                                                        else if (e.Turret.Equals(cm.Parts[11])) // Railgun Enemy
                                                        {
                                                            cm.upgrades[k].mSpriteTexture = cm.PowerUps[4];
                                                        }
                                                        else if (e.Turret.Equals(cm.Parts[17])) // Tesla Enemy
                                                        {
                                                            cm.upgrades[k].mSpriteTexture = cm.PowerUps[7];
                                                        }
                                                        else if (e.Turret.Equals(cm.Parts[15])) // Cluster Enemy
                                                        {
                                                            cm.upgrades[k].mSpriteTexture = cm.PowerUps[6];
                                                        }
                                                        else if (e.Turret.Equals(cm.Parts[13])) // Minigun Enemy
                                                        {
                                                            cm.upgrades[k].mSpriteTexture = cm.PowerUps[5];
                                                        }
                                                        else if (e.Turret.Equals(cm.Parts[19]))
                                                        {
                                                            cm.upgrades[k].mSpriteTexture = cm.PowerUps[8];
                                                        }
                                                    }
                                                    else
                                                    {
                                                        cm.upgrades[k].mSpriteTexture = cm.PowerUps[upgradeNumber];
                                                    }
                                                    break;
                                                }
                                            }
                                        }
                                        // After a kill the shell loop for this slot ends as well.
                                        break;
                                    }
                                    else
                                    {
                                        Boss tE = (Boss)e;
                                        // Boss hits are resolved by WhichTurretsGotHit. Unlike
                                        // ordinary enemies, several shells from one slot can hit a
                                        // boss in one frame; the e.Health > 0 loop guard stops
                                        // further tests once its health drops to 0 or below.
                                        tE.WhichTurretsGotHit(cm.playerShells[i, j], smokeparts, parts);
                                        if (tE.Health <= 0)
                                        {
                                            killCount++;
                                            audio.playTrack("explosion");
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // loop through terrain features
                    foreach(Sprite terFeature in cm.TerrainFeatures)
                    {
                        if (terFeature.IsActive && terFeature.IsVisible)
                        {
                            // create a bounding sphere for the current terrain feature
                            BoundingSphere terrainBS =
                                new BoundingSphere(new Vector3(terFeature.Position, 0), terFeature.BoundingRadius);

                            // check if the enemy and terrain feature collide
                            if (current_enemyBS.Intersects(terrainBS))
                            {
                                // Find the vector between the players both object and check which angle
                                //  between the vectors is less than 90 degrees. If the angle is less than
                                //  90 degrees, move away by the lowest movement value.
                                Vector2 relativeLocation = terFeature.Position - e.Position;
                                // Enemy contacts with terrain, other enemies and players use the
                                // same push-back rule as the player passes, with the enemy's own
                                // Direction and MovementRate.
                                Vector2 directionVector = e.Direction;

                                float distance = relativeLocation.Length();
                                float angle = (float)Math.Acos(Vector2.Dot(relativeLocation, directionVector) / (distance * directionVector.Length()));
                                if (angle < MathHelper.ToRadians(90) && e.MovementRate > 0)
                                {
                                    e.Position -= e.Direction * e.MovementRate;
                                }
                                else if (angle > MathHelper.ToRadians(90) && e.MovementRate < 0)
                                {
                                    e.Position -= e.Direction * e.MovementRate;
                                }
                            }
                        }
                    }

                    // Check enemy-enemy collision
                    foreach(Enemy e2 in cm.Enemies)
                    {
                        if (e2.IsActive && e2.IsVisible)
                        {
                            // create a bounding sphere for the other enemy
                            BoundingSphere enBS =
                                new BoundingSphere(new Vector3(e2.Position, 0), e2.BoundingRadius);

                            // check if the two enemies collide
                            if (current_enemyBS.Intersects(enBS) && !e2.Equals(e))
                            {
                                // Find the vector between the players both object and check which angle
                                //  between the vectors is less than 90 degrees. If the angle is less than
                                //  90 degrees, move away by the lowest movement value.
                                Vector2 relativeLocation = e2.Position - e.Position;
                                Vector2 directionVector = e.Direction;

                                float distance = relativeLocation.Length();
                                float angle = (float)Math.Acos(Vector2.Dot(relativeLocation, directionVector) / (distance * directionVector.Length()));
                                if (angle < MathHelper.ToRadians(90) && e.MovementRate > 0)
                                {
                                    e.Position -= e.Direction * e.MovementRate;
                                }
                                else if (angle > MathHelper.ToRadians(90) && e.MovementRate < 0)
                                {
                                    e.Position -= e.Direction * e.MovementRate;
                                }
                            }
                        }
                    }

                    // All four slots are checked here, not only the filled ones, but inactive or
                    // invisible players are ignored.
                    foreach (Player p in cm.thePlayers)
                    {
                        BoundingSphere pBS =
                            new BoundingSphere(new Vector3(p.Position, 0), p.BoundingRadius);
                        if (current_enemyBS.Intersects(pBS) && p.IsActive && p.IsVisible)
                        {
                            Vector2 relativeLocation = p.Position - e.Position;
                            Vector2 directionVector = e.Direction;

                            float distance = relativeLocation.Length();
                            float angle = (float)Math.Acos(Vector2.Dot(relativeLocation, directionVector) / (distance * directionVector.Length()));
                            if (angle < MathHelper.ToRadians(90) && e.MovementRate > 0)
                            {
                                e.Position -= e.Direction * e.MovementRate;
                            }
                            else if (angle > MathHelper.ToRadians(90) && e.MovementRate < 0)
                            {
                                e.Position -= e.Direction * e.MovementRate;
                            }
                        }
                    }
                }
            }

            // Check projectile-player/feature collisions

            foreach (Shell s in cm.enemyShells)
            {
                // Each active enemy shell first trades health with at most one terrain feature,
                // then with players; the player loop runs only while the shell is still active and
                // visible.
                if (s.IsVisible && s.IsActive)
                {
                    // create a bounding sphere for the current shell
                    BoundingSphere current_shellBS =
                        new BoundingSphere(new Vector3(s.Position, 0), s.BoundingRadius);

                    // loop through terrain features
                    //  subtract health from both if the shell hits
                    for (int i = 0; i < cm.TerrainFeatures.Count; i++)
                    {
                        if (cm.TerrainFeatures[i].IsActive && cm.TerrainFeatures[i].IsVisible)
                        {
                            // check if the shell and feature collide
                            BoundingSphere featureBS = new BoundingSphere(
                               new Vector3(cm.TerrainFeatures[i].Position, 0), cm.TerrainFeatures[i].BoundingRadius);

                            if (current_shellBS.Intersects(featureBS))
                            {
                                // Mutual subtraction: a 10-health shell on a 50-health feature
                                // leaves the shell at −40 and the feature at 40. Feature health
                                // lowered here is what scroll tests when it removes features.
                                int tempHealth = s.Health;
                                //
                                // Remove the smaller health from both the
                                // shell and the feature.
                                //

                                s.Health -= cm.TerrainFeatures[i].Health;
                                cm.TerrainFeatures[i].Health -= tempHealth;


                                // create an explosion at the shell
                                smokeparts.AddParticles(s.Position, 0, 2 * (float)Math.PI, 0.5f, 1.5f);
                                parts.AddParticles(s.Position, 0, 2 * (float)Math.PI, 0.3f, 0.8f);
                                break;
                            }
                        }
                    }

                    for (int i = 0; i < NumberOfPlayers && (s.IsActive && s.IsVisible); i++)
                    {
                        Player p = cm.thePlayers[i];
                        if (p.IsActive && p.IsVisible)
                        {
                            BoundingSphere playerBS =
                                                    new BoundingSphere(new Vector3(p.Position, 0), p.BoundingRadius);

                            if (playerBS.Intersects(current_shellBS))
                            {
                                //
                                // Remove the smaller health from both the
                                // shell and the player.
                                //
                                int tempHealth = p.Health;

                                // With armor left, armor takes the full shell health (floored at
                                // 0) and health takes half, truncated; without armor, health takes
                                // all of it. Example: shell 20, armor 10, health 100 gives armor
                                // 0, health 90 and a score loss of 10 × (90 / 25 = 3) = 30; with
                                // no armor health drops to 80 and score falls by 20 × 3 = 60.
                                // Score is floored at 0.
                                if (p.Armor > 0)
                                {
                                    p.Armor -= s.Health;
                                    if (p.Armor < 0)
                                    {
                                        p.Armor = 0;
                                    }
                                    p.Health -= (int)(s.Health / 2.0f);
                                    p.score -= (int)(s.Health / 2f) * (p.Health / 25);
                                    if (p.score < 0)
                                    {
                                        p.score = 0;
                                    }
                                }
                                else
                                {
                                    p.Health -= s.Health;
                                    p.score -= s.Health * (p.Health / 25);
                                    if (p.score < 0)
                                    {
                                        p.score = 0;
                                    }
                                }

                                // The shell loses the player's health as it was before this hit,
                                // and only the first player it touches is struck.
                                s.Health -= tempHealth;

                                // create an explosion at the shell
                                smokeparts.AddParticles(s.Position, 0, 2 * (float)Math.PI, 1, 2);
                                parts.AddParticles(s.Position, 0, 2 * (float)Math.PI, 1, 2);

                                break;
                            }
                        }
                    }
                }
            }

            // Check projectile-feature collisions

            for (int i = 0; i < 4; i++)
            {
                // Player shells, all 40 per slot, trade health with at most one terrain feature
                // each per frame, by the same rule as enemy shells.
                for (int j = 0; j < 40; j++)
                {
                    if (cm.playerShells[i, j].IsActive && cm.playerShells[i, j].IsVisible)
                    {
                        BoundingSphere current_enemyshellBS =
                                        new BoundingSphere(new Vector3(cm.playerShells[i, j].Position, 0), cm.playerShells[i, j].BoundingRadius);
                        for (int k = 0; k < cm.TerrainFeatures.Count; k++)
                        {
                            if (cm.TerrainFeatures[k].IsActive && cm.TerrainFeatures[k].IsVisible)
                            {
                                BoundingSphere featureBS = new BoundingSphere(
                                   new Vector3(cm.TerrainFeatures[k].Position, 0), cm.TerrainFeatures[k].BoundingRadius);

                                if (current_enemyshellBS.Intersects(featureBS))
                                {
                                    int tempHealth = cm.playerShells[i, j].Health;
                                    //
                                    // Remove the smaller health from both the
                                    // shell and the feature.
                                    //

                                    cm.playerShells[i, j].Health -= cm.TerrainFeatures[k].Health;
                                    cm.TerrainFeatures[k].Health -= tempHealth;


                                    // create an explosion at the shell
                                    smokeparts.AddParticles(cm.playerShells[i, j].Position, 0, 2 * (float)Math.PI, 0.5f, 1.5f);
                                    parts.AddParticles(cm.playerShells[i, j].Position, 0, 2 * (float)Math.PI, 0.3f, 0.8f);
                                    break;
                                }
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// AI management
        /// </summary>
        public void handleAI()
        {
            // Pull in the particle system objects
            ExplosionSmokeParticleSystem parts =
                (ExplosionSmokeParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionSmokeParticleSystem));

            //
            // Loop through all enemies and if they are active, call
            // Update on them to handle instructions
            //
            for (int i = 0; i < cm.numOfEnemiesInLevel; i++)
            {
                //
                // Create alias for easier programming
                Enemy e = cm.Enemies[i];

                // Only the first numOfEnemiesInLevel entries of cm.Enemies are driven, and only
                // while active.
                if (e.IsActive)
                {
                    // Drive enemies above the screen onto it, otherwise pick an action
                    if (e.Position.Y < 0)
                    {
                        // An enemy still above the screen is driven straight in at twice its speed
                        // modifier, hull and turret at 90°, without any decision.
                        e.MovementRate = 2 * e.TypeSpeedModifier;
                        e.Rotation = MathHelper.ToRadians(90);
                        e.TurretRotation = e.Rotation;
                    }
                    else
                    {
                        // ActionDelay counts frames until the next decision. At 0 a roll of 0–99
                        // picks: under 30 Meander (30%), 30–89 Fire (60%), 90–94 CheckAim (5%),
                        // 95–99 RunAndGun (5%). Otherwise the enemy may Dodge and the delay drops
                        // by one; a dodge that sets it to 30 leaves it at 29 after this frame.
                        if (e.ActionDelay == 0)
                        {
                            int percentage = random.Next() % 100;
                            if (percentage < 30)
                            {
                                Meander(e, cm);
                            }
                            else if (percentage >= 30 && percentage < 90)
                            {
                                Fire(e, cm, parts);
                            }
                            else if (percentage >= 90 && percentage < 95)
                            {
                                CheckAim(e, cm);
                            }
                            else
                            {
                                RunAndGun(e, cm, parts);
                            }
                        }
                        else
                        {
                            Dodge(e, cm);
                            e.ActionDelay--;
                        }
                        // Target is refreshed after the action, so Meander works with the target
                        // vector from the previous frame.
                        e.Target = cm.thePlayers[e.TargetPlayer].Position - e.Position;
                    }
                    // Each active enemy's Update runs every frame, whether or not it is still
                    // above the screen.
                    e.Update();
                }
            }
        }

        /// <summary>
        /// scroll the screen (and it's sprites), and transition terrain
        /// </summary>
        public void scroll()
        {
            //
            // update background and all game objects
            //

            bool move = false;
            // forcedMove is the scroll step: 0 or negative, and every scrolled object is moved by
            // −forcedMove, that is, downward.
            float forcedMove = 0;

            for (int i = 0; i < NumberOfPlayers; i++)
            {
                // A filled slot above Y 360 asks for a scroll, and forcedMove takes the most
                // negative vertical velocity, Direction.Y × MovementRate, among such players: a
                // player at Y 340 with Direction.Y −1 and rate 3 gives −3, shifting everything
                // down 3 pixels. Above Y 330 the step is set to −5. These two tests do not check
                // IsActive or IsVisible.
                if (cm.thePlayers[i].Position.Y < 360)
                {
                    move = true;
                    
                    if (cm.thePlayers[i].Direction.Y * cm.thePlayers[i].MovementRate < forcedMove)
                    {
                        forcedMove = cm.thePlayers[i].Direction.Y * cm.thePlayers[i].MovementRate;
                    }
                }
                if (cm.thePlayers[i].Position.Y < 330)
                {
                    forcedMove = -5;
                }
                // Any active, visible player in the bottom band (Y above 470) cancels the scroll
                // and ends the loop, so players after it are not examined.
                if (cm.thePlayers[i].Position.Y > 720 - lowerScrollOffset && cm.thePlayers[i].IsActive && cm.thePlayers[i].IsVisible)
                {
                    move = false;
                    break;
                }
            }
            // The score display also blocks scrolling.
            if (showScores == true)
            {
                move = false;
            }
            // Any active, visible enemy blocks scrolling, except that a boss with
            // TypeSpeedModifier 0 still above Y 30 forces a step of −4 and stops the search; this
            // overrides the player, score and enemy vetoes found so far.
            foreach (Enemy enemy in cm.Enemies)
            {
                if (enemy.IsVisible && enemy.IsActive)
                {
                    move = false;
                    if (enemy.GetType() == typeof(Boss))
                    {
                        if (enemy.Position.Y < 30 && enemy.TypeSpeedModifier == 0)
                        {
                            move = true;
                            forcedMove = -4;
                            break;
                        }
                    }
                }
            }   
            if (move == true)
            {
                //
                // Since the velocity will never be zero unless transitioning,
                // the Y position will continue to update until the player reaches the end of the screen
                // and then scrolls just within or out of his sight
                //
                if (Progressing)
                {
                    // Progress grows by the step size only during a fade; at a steady −5 step it
                    // passes 721 after 145 scrolling frames.
                    Progress += (int)Math.Abs(forcedMove);
                }
                // When the fade completes, background[0] takes the new terrain and Progress 0
                // makes background[1] fully transparent again.
                if (Progress >= 721)
                {
                    Progress = 0;
                    Progressing = false;

                    cm.background[0].mSpriteTexture = cm.Terrain[cm.currentTerrain];
                }
                // background[1] alpha is 255 × Progress / 721, cast to a byte: Progress 360 gives
                // 127.
                cm.background[1].color = new Color((byte)255, (byte)255, (byte)255, (byte)((255 * Progress) / 721.0f));
                //
                // Loop through and update the X and Y of all game objects
                //
                for (int i = 0; i < NumberOfPlayers; i++)
                {
                    cm.thePlayers[i].Position = new Vector2(cm.thePlayers[i].Position.X, cm.thePlayers[i].Position.Y - forcedMove);
                }
                // backgroundScroll accumulates the negative steps and becomes the Y of both source
                // rectangles, truncated to an integer, so the visible part of the texture shifts
                // with the world.
                backgroundScroll += forcedMove;

                //
                // Update background source rectangles
                //
                cm.background[0].Source.Location = new Point(cm.background[0].Source.Location.X,
                    (int)backgroundScroll);

                cm.background[1].Source.Location = new Point(cm.background[1].Source.Location.X,
                   (int)backgroundScroll);

                // Player shells 0–9 of each slot are shifted here.
                for (int i = 0; i < 10; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        cm.playerShells[j, i].Position.Y -= forcedMove;
                    }
                }
                for (int i = 0; i < cm.numOfEnemiesInLevel; i++)
                {
                    cm.Enemies[i].Position.Y -= forcedMove;
                    // An enemy scrolled past Y −20 while visible but inactive is activated; a boss
                    // also activates and shows all its turrets at that moment.
                    if (cm.Enemies[i].Position.Y > -20 && cm.Enemies[i].IsActive == false && cm.Enemies[i].IsVisible == true)
                    {
                        cm.Enemies[i].IsActive = true;
                        if (cm.Enemies[i].GetType().Equals(typeof(Boss)))
                        {
                            Boss b = (Boss)cm.Enemies[i];
                            foreach (Enemy turret in b.Turrets)
                            {
                                turret.IsActive = true;
                                turret.IsVisible = true;
                            }
                        }
                    }
                }
                // All 50 enemy shells and all 10 upgrades move with the world, active or not.
                for (int i = 0; i < 50; i++)
                {
                    cm.enemyShells[i].Position.Y -= forcedMove;
                }

                for (int i = 0; i < 10; i++)
                {
                    cm.upgrades[i].Position += new Vector2(0, -forcedMove);
                }

                for (int i = 0; i < cm.TerrainFeatures.Count; i++)
                {
                    cm.TerrainFeatures[i].Position.Y -= forcedMove;
                    // Features activate the same way as enemies, and are removed once below Y 740
                    // or when their health is exactly 0.
                    if (cm.TerrainFeatures[i].IsVisible && cm.TerrainFeatures[i].IsActive == false 
                        && cm.TerrainFeatures[i].Position.Y > -20)
                    {
                        cm.TerrainFeatures[i].IsActive = true;
                    }
                    if (cm.TerrainFeatures[i].Position.Y > 740 || cm.TerrainFeatures[i].Health == 0)
                    {
                        cm.TerrainFeatures.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// check if the level has been cleared of enemies
        /// </summary>
        private void checkWin(GameTime gameTime)
        {
            //
            // If every enemy of the level has been killed,
            // move on to the next level.
            //
            if (killCount == cm.numOfEnemiesInLevel)
            {
                // The level advances when killCount equals numOfEnemiesInLevel. The terrain index
                // is recomputed with LoadContent's formula, and on a multiple of 5 a fade starts.
                // Example: 4 → 5 gives index 5 / 5 + 2 = 3 and Progressing turns on; 3 → 4 keeps
                // index 2 and background[1] gets the same texture again.
                currentLevel = (GameLevels)((int)currentLevel + 1);

                cm.currentTerrain = (int)currentLevel / 5 + 2;
                if ((int)currentLevel % 5 == 0)
                {
                    Progressing = true;
                }
                cm.background[1].mSpriteTexture = cm.Terrain[cm.currentTerrain];

                // Reset for the next level.
                killCount = 0;

                showScores = true;
                cm.showScores = true;

                // endScoreTime is in whole seconds: clearing at 123.7 s gives 123 + 6 = 129, and
                // updateScores hides the scores on the first frame whose whole second exceeds 129,
                // at 130 s.
                endScoreTime = (int)gameTime.TotalGameTime.TotalSeconds + showScoreTime;

                //
                // Load the next level. If all levels have been completed,
                // stay on the last one.
                //
                if ((int)currentLevel > numOfLevels - 1)
                {
                    // Past the last level index (24) the level steps back to 24 and no scores are
                    // shown; loadLevel still runs, reloading level 24 and raising levelCount,
                    // which is what lets checkEndGame's win test be met.
                    currentLevel = (GameLevels)((int)currentLevel - 1);
                    showScores = false;
                }
                                    
                // The next level's enemies and terrain are added at once, without waiting for the
                // score display to end.
                loadLevel(ScreenManager.Game.Content, false);
            }
        }

        private void updateScores(GameTime gameTime)
        {
            if (showScores == true)
            {
                // Scores hide once the whole-second game time passes endScoreTime.
                if (endScoreTime < (int)gameTime.TotalGameTime.TotalSeconds)
                {
                    showScores = false;
                    cm.showScores = false;
                }
            }
        }

        /// <summary>
        /// Save the data to device
        /// </summary>
        static private void SaveHighScores()
        {
            // Check to see if the save device is ready
            if (Game1.StorageDevice != null && Game1.StorageDevice.IsConnected)
            {
                // Open a storage container
                using (StorageContainer container =
                    Game1.StorageDevice.OpenContainer("NorveTiaScores"))
                {
                    //
                    // Save High Scores
                    //
                    // Get the path of the save game
                    string filename = Path.Combine(container.Path, "highscores.xml");

                    // Open the file, creating it if necessary
                    using (FileStream stream = File.Create(filename))
                    {
                        // Writes three XML files into the NorveTiaScores container: the scores as
                        // List<int>, the names as List<string>, and the unlocked level as an int.
                        // File.Create replaces an existing file, so each save overwrites the last
                        // one. Nothing is written when the device is missing or disconnected.
                        XmlSerializer serializer =
                            new XmlSerializer(typeof(List<int>));
                        serializer.Serialize(stream, Game1.HighScores);
                    }
                    //
                    // Save High Score Names
                    //
                    // Get the path of the save game
                    filename = Path.Combine(container.Path, "highscoresnames.xml");

                    // Open the file, creating it if necessary
                    using (FileStream stream = File.Create(filename))
                    {
                        XmlSerializer serializer =
                            new XmlSerializer(typeof(List<string>));
                        serializer.Serialize(stream, Game1.HighScoreNames);
                    }
                    //
                    // Save Current Level Progress
                    //
                    filename = Path.Combine(container.Path, "unlockedlevel.xml");
                    using (FileStream stream = File.Create(filename))
                    {
                        XmlSerializer serializer =
                            new XmlSerializer(typeof(int));
                        serializer.Serialize(stream, Game1.LastLevelUnlocked);
                    }
                }
            }
        }

        private void Meander(Enemy thisEnemy, SpriteManager cm)
        {
            // A meander lasts 30 frames before the next decision.
            thisEnemy.ActionDelay = 30;

            // Enemies carrying Parts[7] as weapon turn toward their target instead of wandering.
            // The angle between the normalised target and Direction gives how far to turn; the
            // angle to Direction turned a quarter, (−y, x), gives the side, and above 90° the turn
            // is reversed. Spread over 30 frames, a target 60° away gives 1.047 / 30 ≈ 0.035
            // radians per frame.
            if (thisEnemy.Weapon != null && thisEnemy.Weapon.Equals(cm.Parts[7]))
            {
                Vector2 Target1 = thisEnemy.Target;
                Target1.Normalize();
                Vector2 Direction1 = thisEnemy.Direction;
                Vector2 Direction2 = new Vector2(-thisEnemy.Direction.Y, thisEnemy.Direction.X); ;
                float dotProduct1 = (float)Math.Acos(Vector2.Dot(Target1, Direction1));
                float dotProduct2 = (float)Math.Acos(Vector2.Dot(Target1, Direction2));

                // Acos results outside the open range 0 to π, including NaN from a zero target,
                // become 0, because every comparison with NaN is false.
                if (!(dotProduct1 < MathHelper.Pi && dotProduct1 > 0))
                {
                    dotProduct1 = 0;
                }
                if (!(dotProduct2 < MathHelper.Pi && dotProduct2 > 0))
                {
                    dotProduct2 = 0;
                }

                thisEnemy.RotationSpeed = dotProduct1 / thisEnemy.ActionDelay;
                if (dotProduct2 > MathHelper.ToRadians(90))
                {
                    thisEnemy.RotationSpeed *= -1;
                }
                thisEnemy.MovementRate = thisEnemy.TypeSpeedModifier;
                thisEnemy.TurretRotationRate = 0;
                return;
            }

            // Other enemies get a random turn rate: Next() % 9 − 4 is −4 to 4, so with speed
            // modifier 1 the rate is −0.04 to 0.04 radians per frame. Movement is set to the speed
            // modifier and the turret stops turning.
            thisEnemy.RotationSpeed = thisEnemy.TypeSpeedModifier * (random.Next() % 9 - 4) / 100.0f;
            thisEnemy.MovementRate = thisEnemy.TypeSpeedModifier;
            thisEnemy.TurretRotationRate = 0;
        }

        private void Fire(Enemy thisEnemy, SpriteManager cm, ExplosionSmokeParticleSystem system)
        {
            Vector2 aimVector = thisEnemy.Aim;
            Vector2 AgainstTarget = cm.thePlayers[thisEnemy.TargetPlayer].Position - thisEnemy.Position;
            float aimLength = aimVector.Length();
            // A shot needs the current Aim within 0.3 radians (about 17°) of the vector to the
            // target player, that player active, and a clear line of fire.
            float angle = (float)Math.Acos(Vector2.Dot(aimVector, AgainstTarget) / (aimLength * AgainstTarget.Length()));

            Vector2 AimVector;
            Vector2 RelativeLocation;
            Vector2 PVector;
            bool collisionDetected = false;

            AimVector = cm.thePlayers[thisEnemy.TargetPlayer].Position - thisEnemy.Position;

            // Only other enemies below numOfEnemiesInLevel and active terrain features are tested;
            // visibility is not checked here, unlike in RunAndGun.
            for (int i = 0; i < cm.numOfEnemiesInLevel; i++)
            {
                if (!cm.Enemies[i].Equals(thisEnemy))
                {
                    if (cm.Enemies[i].IsActive)
                    {
                        RelativeLocation = cm.Enemies[i].Position - thisEnemy.Position;

                        // The centre of each obstacle is projected onto the aim line, held between
                        // the shooter and the target. Any active enemy or feature whose centre is
                        // within its radius of that point blocks the shot.
                        PVector = AimVector * MathHelper.Clamp(Vector2.Dot(RelativeLocation, AimVector) / (Vector2.Dot(AimVector, AimVector)), 0, 1);

                        PVector += thisEnemy.Position;

                        PVector -= cm.Enemies[i].Position;

                        // Example: shooter at (0, 0), target at (100, 0), another enemy at (50, 8)
                        // with radius 10. The projection factor is 0.5, the closest point is (50,
                        // 0), and the offset (0, −8) has length 8 < 10, so the shot is blocked.
                        if (PVector.Length() < cm.Enemies[i].BoundingRadius)
                        {
                            collisionDetected = true;
                            break;
                        }
                    }
                }
            }

            // Terrain is checked only if no enemy already blocks the shot.
            for (int i = 0; i < cm.TerrainFeatures.Count && !collisionDetected; i++)
            {
                if (cm.TerrainFeatures[i].IsActive)
                {
                    RelativeLocation = cm.TerrainFeatures[i].Position - thisEnemy.Position;

                    PVector = AimVector * MathHelper.Clamp(Vector2.Dot(RelativeLocation, AimVector) / (Vector2.Dot(AimVector, AimVector)), 0, 1);

                    PVector += thisEnemy.Position;

                    PVector -= cm.TerrainFeatures[i].Position;

                    if (PVector.Length() < cm.TerrainFeatures[i].BoundingRadius)
                    {
                        collisionDetected = true;
                        break;
                    }
                }
            }

            // Each weapon, matched by texture against Parts[2] to Parts[7], fires through
            // createShell with its own offset, speed, shell health, projectile image, sound and
            // lifespan, then sets the delay before the next decision. Single heavy shots raise
            // ScreenManager.QuakeTime to at least 28 without lowering it; rapid weapons add 5 per
            // shot.
            if (angle < 0.3 && cm.thePlayers[thisEnemy.TargetPlayer].IsActive && !collisionDetected)
            {
                // AimDirection is the unit aim vector and Perpendicular is that vector turned a
                // quarter, (−y, x), used to place side-by-side shots.
                Vector2 AimDirection = thisEnemy.Aim / aimLength;
                Vector2 Perpendicular = new Vector2(-AimDirection.Y, AimDirection.X);
                if (thisEnemy.Weapon.Equals(cm.Parts[2]))
                {
                    // One shell 60 pixels ahead along the aim: speed 3.5, health 10, projectile 0,
                    // cannon sound, lifespan 200, then 80 frames before the next decision.
                    createShell(thisEnemy, AimDirection * 60, 0, 3.5f, 10, 0, 0, 200);
                    thisEnemy.ActionDelay = 80;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[3]))
                {
                    // Two such shells side by side, 5 pixels either side of the aim line.
                    createShell(thisEnemy, AimDirection * 60 + Perpendicular * 5, 0, 3.5f, 10, 0, 0, 200);
                    createShell(thisEnemy, AimDirection * 60 - Perpendicular * 5, 0, 3.5f, 10, 0, 0, 200);
                    thisEnemy.ActionDelay = 80;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[4]))
                {
                    // A fast shell: speed 15, health 20, projectile 2, sniper sound, lifespan 260,
                    // with the shell's Rotation set to the turret rotation and 100 frames of
                    // delay.
                    createShell(thisEnemy, AimDirection * 30, thisEnemy.TurretRotation, 15, 20, 2, 4, 260);
                    thisEnemy.ActionDelay = 100;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[5]))
                {
                    // A weak, frequent shell 18 pixels ahead and 27 to one side: health 3, minigun
                    // sound, and only 5 frames before the next decision.
                    createShell(thisEnemy, AimDirection * 18 + Perpendicular * 27, thisEnemy.TurretRotation, 8, 3, 2, 2, 150);
                    thisEnemy.ActionDelay = 5;
                    ScreenManager.QuakeTime += 5;
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[6]))
                {
                    // A pair of shells 27 pixels either side of the aim, each with speed 2.75,
                    // health 20 and the rocket sound.
                    createShell(thisEnemy, AimDirection * 18 + Perpendicular * 27, thisEnemy.TurretRotation, 2.75f, 20, 1, 1, 240);
                    createShell(thisEnemy, AimDirection * 18 - Perpendicular * 27, thisEnemy.TurretRotation, 2.75f, 20, 1, 1, 240);
                    thisEnemy.ActionDelay = 80;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[7]))
                {
                    ExplosionParticleSystem parts = (ExplosionParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionParticleSystem));
                    // A short-lived shell (lifespan 30) with the flamethrower sound, plus extra
                    // explosion particles at the muzzle, repeating every 5 frames.
                    createShell(thisEnemy, AimDirection * 18 - Perpendicular * 27, thisEnemy.TurretRotation, 3.5f, 6, 3, 3, 30);
                    parts.AddParticles(thisEnemy.Position + AimDirection * 18 - Perpendicular * 27, thisEnemy.TurretRotation - MathHelper.ToRadians(90),
                        thisEnemy.TurretRotation - MathHelper.ToRadians(90), 0.3f, 1);
                    thisEnemy.ActionDelay = 5;
                    ScreenManager.QuakeTime += 5;
                }
            }
            else if (!cm.thePlayers[thisEnemy.TargetPlayer].IsActive || collisionDetected)
            {
                // An inactive target or a blocked shot makes the enemy pick a new target. If the
                // aim is merely off by 0.3 radians or more, neither branch runs and the delay
                // stays 0, so the enemy decides again next frame.
                CheckAim(thisEnemy, cm);
            }
            // Firing leaves the enemy still: hull, turret and movement rates are zeroed.
            thisEnemy.RotationSpeed = 0;
            thisEnemy.TurretRotationRate = 0;
            thisEnemy.MovementRate = 0;
        }

        private void CheckAim(Enemy thisEnemy, SpriteManager cm)
        {
            thisEnemy.RotationSpeed = 0;
            thisEnemy.MovementRate = 0;
            // If any of the four slots is active, random slots among 0 to NumberOfPlayers − 1 are
            // tried until an active one is found; otherwise slot 0 is targeted.
            if (cm.thePlayers[0].IsActive || cm.thePlayers[1].IsActive || cm.thePlayers[2].IsActive || cm.thePlayers[3].IsActive)
            {
                do
                {
                    thisEnemy.TargetPlayer = random.Next() % NumberOfPlayers;
                } while (cm.thePlayers[thisEnemy.TargetPlayer].IsActive == false);
            }
            else
            {
                thisEnemy.TargetPlayer = 0;
            }

            thisEnemy.Target = cm.thePlayers[thisEnemy.TargetPlayer].Position - thisEnemy.Position;
            // A delay of 1 makes the next frame a Dodge frame that drops the delay to 0, so the
            // enemy decides again two frames later.
            thisEnemy.ActionDelay = 1;
        }

        /// <summary>
        /// Same aim test and weapon table as Fire, except that blockers must also be visible and
        /// the enemy keeps moving afterwards.
        /// </summary>
        private void RunAndGun(Enemy thisEnemy, SpriteManager cm, ExplosionSmokeParticleSystem system)
        {
            Vector2 aimVector = thisEnemy.Aim;
            Vector2 AgainstTarget = cm.thePlayers[thisEnemy.TargetPlayer].Position - thisEnemy.Position;
            float aimLength = aimVector.Length();
            float angle = (float)Math.Acos(Vector2.Dot(aimVector, AgainstTarget) / (aimLength * AgainstTarget.Length()));

            Vector2 AimVector;
            Vector2 RelativeLocation;
            Vector2 PVector;
            bool collisionDetected = false;

            AimVector = cm.thePlayers[thisEnemy.TargetPlayer].Position - thisEnemy.Position;

            for (int i = 0; i < cm.numOfEnemiesInLevel; i++)
            {
                if (!cm.Enemies[i].Equals(thisEnemy))
                {
                    if (cm.Enemies[i].IsActive && cm.Enemies[i].IsVisible)
                    {
                        RelativeLocation = cm.Enemies[i].Position - thisEnemy.Position;

                        PVector = AimVector * MathHelper.Clamp(Vector2.Dot(RelativeLocation, AimVector) / (Vector2.Dot(AimVector, AimVector)), 0, 1);

                        PVector += thisEnemy.Position;

                        PVector -= cm.Enemies[i].Position;

                        if (PVector.Length() < cm.Enemies[i].BoundingRadius)
                        {
                            collisionDetected = true;
                            break;
                        }
                    }
                }
            }

            for (int i = 0; i < cm.TerrainFeatures.Count && !collisionDetected; i++)
            {
                if (cm.TerrainFeatures[i].IsActive && cm.TerrainFeatures[i].IsVisible)
                {
                    RelativeLocation = cm.TerrainFeatures[i].Position - thisEnemy.Position;

                    PVector = AimVector * MathHelper.Clamp(Vector2.Dot(RelativeLocation, AimVector) / (Vector2.Dot(AimVector, AimVector)), 0, 1);

                    PVector += thisEnemy.Position;

                    PVector -= cm.TerrainFeatures[i].Position;

                    if (PVector.Length() < cm.TerrainFeatures[i].BoundingRadius)
                    {
                        collisionDetected = true;
                        break;
                    }
                }
            }

            if (angle < 0.3 && cm.thePlayers[thisEnemy.TargetPlayer].IsActive && !collisionDetected)
            {
                Vector2 AimDirection = thisEnemy.Aim / aimLength;
                Vector2 Perpendicular = new Vector2(-AimDirection.Y, AimDirection.X);
                if (thisEnemy.Weapon.Equals(cm.Parts[2]))
                {
                    createShell(thisEnemy, AimDirection * 60, 0, 3.5f, 10, 0, 0, 200);
                    thisEnemy.ActionDelay = 80;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[3]))
                {
                    createShell(thisEnemy, AimDirection * 60 + Perpendicular * 5, 0, 3.5f, 10, 0, 0, 200);
                    createShell(thisEnemy, AimDirection * 60 - Perpendicular * 5, 0, 3.5f, 10, 0, 0, 200);
                    thisEnemy.ActionDelay = 80;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[4]))
                {
                    createShell(thisEnemy, AimDirection * 30, thisEnemy.TurretRotation, 15, 20, 2, 4, 260);
                    thisEnemy.ActionDelay = 100;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[5]))
                {
                    createShell(thisEnemy, AimDirection * 18 + Perpendicular * 27, thisEnemy.TurretRotation, 8, 3, 2, 2, 150);
                    thisEnemy.ActionDelay = 5;
                    ScreenManager.QuakeTime += 5;
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[6]))
                {
                    createShell(thisEnemy, AimDirection * 18 + Perpendicular * 27, thisEnemy.TurretRotation, 2.75f, 20, 1, 1, 240);
                    createShell(thisEnemy, AimDirection * 18 - Perpendicular * 27, thisEnemy.TurretRotation, 2.75f, 20, 1, 1, 240);
                    thisEnemy.ActionDelay = 80;
                    if (ScreenManager.QuakeTime < 28)
                    {
                        ScreenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(cm.Parts[7]))
                {
                    ExplosionParticleSystem parts = (ExplosionParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionParticleSystem));
                    createShell(thisEnemy, AimDirection * 18 - Perpendicular * 27, thisEnemy.TurretRotation, 3.5f, 6, 3, 3, 30);
                    parts.AddParticles(thisEnemy.Position + AimDirection * 18 - Perpendicular * 27, thisEnemy.TurretRotation - MathHelper.ToRadians(90),
                        thisEnemy.TurretRotation - MathHelper.ToRadians(90), 0.3f, 1);
                    thisEnemy.ActionDelay = 5;
                    ScreenManager.QuakeTime += 5;
                }
            }
            else if (!cm.thePlayers[thisEnemy.TargetPlayer].IsActive || collisionDetected)
            {
                CheckAim(thisEnemy, cm);
            }
            thisEnemy.RotationSpeed = 0;
            thisEnemy.TurretRotationRate = 0;
            // Unlike Fire, the enemy keeps moving forward at its speed modifier while it shoots.
            thisEnemy.MovementRate = thisEnemy.TypeSpeedModifier;
        }

        private void Dodge(Enemy thisEnemy, SpriteManager cm)
        {
            // Dodging is skipped when Game1.Difficulty is 1 or lower.
            if (Game1.Difficulty > 1)   // Do not run on Easy mode
            {
                Vector2 P1, P2, P3;
                bool collisionDetected = false;

                List<Shell> shellsToBeDodged = new List<Shell>();

                //
                // Check the collisions against the enemies and the terrain,
                // and keep the shells that have a clear path
                //
                for (int i = 0; i < 4; i++)
                {
                    // Shells 0–9 of each slot are considered. A shell is left out when another
                    // active enemy or active terrain feature lies within its radius of the
                    // infinite line from this enemy through the shell; unlike Fire, the projection
                    // is not clamped to the segment.
                    for (int j = 0; j < 10; j++)
                    {
                        if (cm.playerShells[i, j].IsVisible && cm.playerShells[i, j].IsActive)
                        {
                            for (int k = 0; k < cm.numOfEnemiesInLevel; k++)
                            {
                                if (!cm.Enemies[k].Equals(thisEnemy))
                                {
                                    if (cm.Enemies[k].IsActive)
                                    {
                                        P1 = cm.playerShells[i, j].Position - thisEnemy.Position;
                                        P2 = cm.Enemies[k].Position - thisEnemy.Position;

                                        P3 = P1 * (Vector2.Dot(P2, P1) / (Vector2.Dot(P1, P1)));

                                        P3 += thisEnemy.Position;

                                        P3 -= cm.Enemies[k].Position;

                                        if (P3.Length() < cm.Enemies[k].BoundingRadius)
                                        {
                                            collisionDetected = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            for (int k = 0; k < cm.TerrainFeatures.Count && !collisionDetected; k++)
                            {
                                if (cm.TerrainFeatures[k].IsActive)
                                {
                                    P1 = cm.playerShells[i, j].Position - thisEnemy.Position;
                                    P2 = cm.TerrainFeatures[k].Position - thisEnemy.Position;

                                    P3 = P1 * (Vector2.Dot(P2, P1) / (Vector2.Dot(P1, P1)));

                                    P3 += thisEnemy.Position;

                                    P3 -= cm.TerrainFeatures[k].Position;

                                    if (P3.Length() < cm.TerrainFeatures[k].BoundingRadius)
                                    {
                                        collisionDetected = true;
                                        break;
                                    }
                                }
                            }
                            if (!collisionDetected)
                            {
                                shellsToBeDodged.Add(cm.playerShells[i, j]);
                            }
                            // The flag is cleared after each shell so each shell is judged on its
                            // own.
                            collisionDetected = false;
                        }
                    }
                }

                //
                // After getting the shells in range, the shells are analyzed to determine
                //  whether they are on course to intersect the enemy, and if they are,
                //          the enemy's action delay is set to 30, and he turns away
                //          from the shell's path
                //
                foreach (Shell s in shellsToBeDodged)
                {
                    Vector2 relativeLocation = thisEnemy.Position - s.Position;
                    Vector2 shellDirection = s.Direction;

                    float distance = relativeLocation.Length();
                    // A shell counts as incoming when its direction points within 0.1 radians
                    // (about 5.7°) of the vector from the shell to this enemy.
                    float angle = (float)Math.Acos(Vector2.Dot(relativeLocation, shellDirection) / (distance * shellDirection.Length()));
                    if (angle < 0.1)
                    {
                        thisEnemy.ActionDelay = 30;
                        // The turn rate is the dot product of shell and hull directions times 45°,
                        // spread over 30 frames and scaled by the speed modifier: for unit
                        // directions, parallel ones give 0.785 / 30 ≈ 0.026 radians per frame,
                        // head-on ones the negative of that, and a crossing shell gives no turn.
                        // The enemy also moves at twice its speed modifier, and only the first
                        // incoming shell in list order is acted on.
                        float angleBetween = Vector2.Dot(shellDirection, thisEnemy.Direction);
                        angleBetween *= MathHelper.ToRadians(45);
                        angleBetween /= thisEnemy.ActionDelay;
                        thisEnemy.RotationSpeed = thisEnemy.TypeSpeedModifier * angleBetween;
                        thisEnemy.MovementRate = thisEnemy.TypeSpeedModifier * 2;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Fires one shell from the enemy shell pool: the first entry that is not visible is
        /// launched from the enemy's position plus positionOffset, heading along the normalised Aim
        /// rather than the offset. If all 50 are visible, nothing fires and no sound plays.
        /// </summary>
        public void createShell(Enemy enemy, Vector2 positionOffset, float rotationOffset, float speed, int projectileHealth, int projectileImageIndex, int gunSoundIndex, int lifeSpan)
        {
            ExplosionSmokeParticleSystem parts = (ExplosionSmokeParticleSystem)ScreenManager.Game.Services.GetService(typeof(ExplosionSmokeParticleSystem));
            AudioManager audio = (AudioManager)ScreenManager.Game.Services.GetService(typeof(AudioManager));
            //
            // Loop through the enemy shells, and pick the first one
            // making sure it is not visible or active to be fired.
            //
            for (int i = 0; i < 50; i++)
            {
                //
                // If the current Shell is not visible, make it active and fire
                // it in the direction of the enemies aim for its duration.
                //  
                if (!cm.enemyShells[i].IsVisible)
                {
                    cm.enemyShells[i].Fire(enemy.Position + positionOffset, speed,
                                            Vector2.Normalize(enemy.Aim), lifeSpan, projectileHealth);
                    cm.enemyShells[i].IsActive = true;
                    cm.enemyShells[i].IsVisible = true;
                    cm.enemyShells[i].Rotation = rotationOffset;
                    cm.enemyShells[i].mSpriteTexture = cm.Projectiles[projectileImageIndex];
                    // Sound indexes 0–4 pick the cannon, rocket, minigun, flamethrower and sniper
                    // tracks; any other index is silent.
                    switch (gunSoundIndex)
                    {
                        case 0:
                            audio.playTrack("cannon_fire");
                            break;
                        case 1:
                            audio.playTrack("rocket_fire");
                            break;
                        case 2:
                            audio.playTrack("minigun_fire");
                            break;
                        case 3:
                            audio.playTrack("flamethrower");
                            break;
                        case 4:
                            audio.playTrack("sniper");
                            break;
                    }
                    // Muzzle smoke is added at the same point the shell starts from.
                    parts.AddParticles(enemy.Position + positionOffset, enemy.TurretRotation - MathHelper.ToRadians(90), enemy.TurretRotation - MathHelper.ToRadians(90), 0.3f, 0.8f);
                    break;
                }
            }
        }

         /// <summary>
         /// Enters the combined score of the filled slots into the five-entry table. The first
         /// position whose stored score is strictly lower receives it, entries from there down
         /// shift one place and the fifth is dropped; names shift with them, leaving the new
         /// position still holding the name that moved down. Example: [500, 400, 300, 200, 100]
         /// with 350 becomes [500, 400, 350, 300, 200] and newHighScore is 2. A tie does not place.
         /// </summary>
         public void updateHighScores()
        {
            int[] currentScores = new int[5];
            Game1.newHighScore = -1;
            // HighScores and HighScoreNames need at least five entries; the scores are edited in
            // this copy and written back below, while names are edited in place.
            currentScores = Game1.HighScores.ToArray();

            // The top three scores are printed to the console before and after the update.
            Console.WriteLine("CurrentHighScores");
            Console.WriteLine(currentScores[0] + " " + currentScores[1] + " " + currentScores[2]);
            int tempHighScore = 0;
            for (int i = 0; i < NumberOfPlayers; i++)
            {
                tempHighScore += cm.thePlayers[i].score;
            }
            for (int j = 0; j < 5; j++)
            {
                if (tempHighScore > currentScores[j])
                {
                    Game1.newHighScore = j;
                    for (int i = 3; i >= j; i--)
                    {
                        currentScores[i + 1] = currentScores[i];
                        Game1.HighScoreNames[i + 1] = Game1.HighScoreNames[i];
                    }
                    currentScores[j] = tempHighScore;
                    break;
                }
            }
            //
            // Transfer data
            //
            for (int i = 0; i < 5; i++)
            {
                Game1.HighScores[i] = currentScores[i];
            }
            Console.WriteLine("CurrentHighScores");
            Console.WriteLine(currentScores[0] + " " + currentScores[1] + " " + currentScores[2]);
        }
    }
}
