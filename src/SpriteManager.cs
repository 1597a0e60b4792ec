/*
 * Runs one play session as an XNA drawable component, holding pools of players, shells, enemies,
 * upgrade pickups, background sprites and a terrain list, and driving their input, update and
 * drawing. LoadContent must run first, because it takes the shared sprite batch and font from the
 * ScreenManager service, loads the textures into indexed arrays and fills the pools that the other
 * methods index directly. handleInput reads each active, visible player's triggers, picks a weapon
 * by comparing the player's weapon texture with entries of Parts, and calls newShell to claim a
 * free shell from that player's row. hideManager and unhideManger switch the scene off and on
 * between levels.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NorveTia
{
    /// <summary>
    /// Players, shells, enemies and upgrades sit in fixed arrays that are built once in LoadContent
    /// and then reused by toggling IsActive and IsVisible. TerrainFeatures is the only collection
    /// that grows, and hideManager empties it.
    /// </summary>
    public class SpriteManager : Microsoft.Xna.Framework.DrawableGameComponent
    {
        public const float INFANTRY_SPEED_MODIFIER = 1.4f;
        public const float TANK_SPEED_MODIFIER = 1.0f;
        public const float FORTRESS_SPEED_MODIFIER = 0.0f;
        /// <summary>
        /// Size of the enemy pool. LoadContent builds every slot, but Draw and hideManager only
        /// touch the first numOfEnemiesInLevel entries, while Draw's level-clear check scans all of
        /// them.
        /// </summary>
        public const int NumberOfEnemies = 180;
        /// <summary>
        /// Shell slots per player, which is the second dimension of playerShells. When all of a
        /// player's slots are visible, newShell finds no slot and fires nothing.
        /// </summary>
        public const int MAX_SHELLS = 40;
        public const int NumberOfTerrain = 40;

        private SpriteBatch spriteManagerBatch;
        public Random random = new Random();
        /// <summary>
        /// When true, Draw shows the level-clear banner and the score panels and hides the blinking
        /// go arrows.
        /// </summary>
        public bool showScores;
        public SpriteFont scoreFont;
        public Texture2D[] Projectiles = new Texture2D[5];
        public Texture2D[] Parts = new Texture2D[30];
        public Texture2D[] PowerUps = new Texture2D[10];
        public Texture2D[] Terrain = new Texture2D[10];

        public Texture2D highScoreBar, GoArrow;

        /// <summary>
        /// Starts at 2, the index in Terrain of the first background texture.
        /// </summary>
        public int currentTerrain = 2;
        /// <summary>
        /// Number of leading Enemies entries that are drawn and hidden. It must not exceed
        /// NumberOfEnemies, or those loops index past the end of the array.
        /// </summary>
        public int numOfEnemiesInLevel = 20;

        /// <summary>
        /// Slot i is player number i+1, and index i also selects row i of playerShells and
        /// input.PlayerIndices[i].
        /// </summary>
        public Player[] thePlayers = new Player[4];
        public Shell[,] playerShells = new Shell[4, MAX_SHELLS];
        public Enemy[] Enemies = new Enemy[NumberOfEnemies];
        /// <summary>
        /// The size 50 is repeated as a literal in the loops of LoadContent, Update, Draw,
        /// hideManager and unhideManger, so those loops must change together with it.
        /// </summary>
        public Shell[] enemyShells = new Shell[50];
        public List<Sprite> TerrainFeatures = new List<Sprite>();
        public Sprite[] background = new Sprite[2];
        public Sprite[] upgrades = new Sprite[10];

        public SpriteManager(Game game)
            : base(game)
        {
            // Registers this instance under its own type, so other components can fetch it with
            // Game.Services.GetService(typeof(SpriteManager)).
            game.Services.AddService(typeof(SpriteManager), this);
        }

        public void LoadContent(ContentManager content)
        {
            // The ScreenManager service must already be registered with its spriteBatch and
            // spriteFont set, otherwise the next two lines fail or store null. Draw later writes
            // through that batch.
            ScreenManager theScreen = (ScreenManager)Game.Services.GetService(typeof(ScreenManager));
            this.spriteManagerBatch = theScreen.spriteBatch;
            this.scoreFont = theScreen.spriteFont;
            highScoreBar = Game.Content.Load<Texture2D>("Textures/HighScoreBar");

            //Projectiles 0-3
            Projectiles[0] = Game.Content.Load<Texture2D>("Textures/particle");
            Projectiles[1] = Game.Content.Load<Texture2D>("Textures/rocket");
            Projectiles[2] = Game.Content.Load<Texture2D>("Textures/bullet");
            Projectiles[3] = Game.Content.Load<Texture2D>("Textures/flame");

            //Parts 0-1 (base and turret), 2-7 (GUN/CANNON, DOUBLE BARREL, SNIPER, MINIGUN, ROCKET LAUNCHER, FLAMETHROWER), 8-19 (tank bases and turrets), 20-27 (BOSS TANKS, SHIELD, FORTRESS)
            Parts[0] = Game.Content.Load<Texture2D>("Textures/tank_base");
            Parts[1] = Game.Content.Load<Texture2D>("Textures/tank_turret");
            Parts[2] = Game.Content.Load<Texture2D>("Textures/single_barrel");
            Parts[3] = Game.Content.Load<Texture2D>("Textures/double_barrel");
            Parts[4] = Game.Content.Load<Texture2D>("Textures/sniper");
            Parts[5] = Game.Content.Load<Texture2D>("Textures/minigun");
            Parts[6] = Game.Content.Load<Texture2D>("Textures/rocketLauncher");
            Parts[7] = Game.Content.Load<Texture2D>("Textures/flame thrower");
            Parts[8] = Game.Content.Load<Texture2D>("Textures/singleBarrelBase");
            Parts[9] = Game.Content.Load<Texture2D>("Textures/singleBarrelTurret");
            Parts[10] = Game.Content.Load<Texture2D>("Textures/doubleBarrelBase");
            Parts[11] = Game.Content.Load<Texture2D>("Textures/doubleBarrelTurret");
            Parts[12] = Game.Content.Load<Texture2D>("Textures/sniperBase");
            Parts[13] = Game.Content.Load<Texture2D>("Textures/sniperTurret");
            Parts[14] = Game.Content.Load<Texture2D>("Textures/minigunBase");
            Parts[15] = Game.Content.Load<Texture2D>("Textures/minigunTurret");
            Parts[16] = Game.Content.Load<Texture2D>("Textures/rocketLauncherBase");
            Parts[17] = Game.Content.Load<Texture2D>("Textures/rocketLauncherTurret");
            Parts[18] = Game.Content.Load<Texture2D>("Textures/flamethrowerBase");
            Parts[19] = Game.Content.Load<Texture2D>("Textures/flamethrowerTurret");
            Parts[20] = Game.Content.Load<Texture2D>("Textures/boss1Base");
            Parts[21] = Game.Content.Load<Texture2D>("Textures/Shield");
            Parts[22] = Game.Content.Load<Texture2D>("Textures/boss2Base");
            Parts[23] = Game.Content.Load<Texture2D>("Textures/boss3Base");
            Parts[24] = Game.Content.Load<Texture2D>("Textures/boss4Base");
            Parts[25] = Game.Content.Load<Texture2D>("Textures/boss5Base");
            Parts[26] = Game.Content.Load<Texture2D>("Textures/fortressSide");
            Parts[27] = Game.Content.Load<Texture2D>("Textures/fortressCenter");
            

            //Power Ups 0-3 (Regular Health, Major Health, Regular Armor, Major Armor) 4-8 (Double Barrel, Sniper, Minigun, Rocket Launcher, Flamethrower)
            PowerUps[0] = Game.Content.Load<Texture2D>("Textures/healthPickup");
            PowerUps[1] = Game.Content.Load<Texture2D>("Textures/healthBooster");
            PowerUps[2] = Game.Content.Load<Texture2D>("Textures/armorPickup");
            PowerUps[3] = Game.Content.Load<Texture2D>("Textures/armorBooster");
            PowerUps[4] = Game.Content.Load<Texture2D>("Textures/doubleBarrelPickup");
            PowerUps[5] = Game.Content.Load<Texture2D>("Textures/sniperPickup");
            PowerUps[6] = Game.Content.Load<Texture2D>("Textures/minigunPickup");
            PowerUps[7] = Game.Content.Load<Texture2D>("Textures/rocketLauncherPickup");
            PowerUps[8] = Game.Content.Load<Texture2D>("Textures/flamethrowerPickup");

            //Terrain Features 0-6 (Tree stump, Stones, background 1-5)
            Terrain[0] = Game.Content.Load<Texture2D>("Textures/treestump");
            Terrain[1] = Game.Content.Load<Texture2D>("Textures/stones");
            Terrain[2] = Game.Content.Load<Texture2D>("Textures/background1");
            Terrain[3] = Game.Content.Load<Texture2D>("Textures/background2");
            Terrain[4] = Game.Content.Load<Texture2D>("Textures/background3");
            Terrain[5] = Game.Content.Load<Texture2D>("Textures/background4");
            Terrain[6] = Game.Content.Load<Texture2D>("Textures/background5");
            GoArrow = Game.Content.Load<Texture2D>("Textures/GoArrow") ;

            // Players are built after the textures have loaded and are given the numbers 1 to 4.
            for (int i = 0; i < 4; i++)
            {
                thePlayers[i] = new Player(this, i+1);
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < MAX_SHELLS; j++)
                {
                    // Every shell starts at the origin with the particle texture. newShell
                    // replaces the position, speed, rotation and texture each time a shell is
                    // fired.
                    playerShells[i, j] = new Shell(this, Vector2.Zero, Projectiles[0], 100, 10);
                }
            }

            for (int i = 0; i < 50; i++)
            {
                enemyShells[i] = new Shell(this, Vector2.Zero, Projectiles[0], 100, 10);
            }

            //Enemies/Waves
            for (int i = 0; i < NumberOfEnemies; i++)
            {
                // Every enemy starts with the basic base, turret and gun parts at (640, -200) with
                // a 90-degree rotation, so all 180 slots begin identical.
                Enemies[i] = new Enemy(this, Parts[1], Parts[0], Parts[2], 50, new Vector2(640, -200), MathHelper.ToRadians(90), 2, 1);
            }

            //ground
            background[0] = new Sprite(this, Terrain[2], new Vector2(640, 360), 10, 10);
            background[1] = new Sprite(this, Terrain[2], new Vector2(640, 360), 10, 10);

            //upgrades
            for (int i = 0; i < 10; i++)
            {
                // All ten upgrade slots share the Parts[0] texture and start at the origin.
                upgrades[i] = new Sprite(this, Parts[0], Vector2.Zero, 10, 25);
            }
           
            base.LoadContent();
        }

        public void handleInput(InputManager input)
        {
            // Fetched once per call. Only the flamethrower branch uses it, to add flame particles.
            ExplosionParticleSystem psc = (ExplosionParticleSystem)Game.Services.GetService(typeof(ExplosionParticleSystem));
            for (int i = 0; i < 4; i++)
            {
                // Players that are inactive or hidden skip firing and also skip their own Update
                // below, so they do not move.
                if (thePlayers[i].IsActive && thePlayers[i].IsVisible)
                {
                    // Slot i reads the pad mapped through input.PlayerIndices[i], so slot order
                    // and controller order can differ.
                    GamePadState gps = input.GamePads[input.PlayerIndices[i]];
                    GamePadState previousGamePadState = input.GamePadsPrev[input.PlayerIndices[i]];
                    ScreenManager theScreen = (ScreenManager)Game.Services.GetService(typeof(ScreenManager));
                    // The tick rises on every call, whether or not a trigger is held, so each
                    // cooldown counts calls since that player's last shot.
                    thePlayers[i].PrimaryFireTick++;
                    Vector2 shootAngleOneOffset;
                    Vector2 shootAngleTwoOffset;
                    Vector2 shotAngleThreeOffset;
                    Vector2 shootAngleFourOffset;
                    // The right trigger counts as pressed at half travel. All three primary
                    // weapons share the same 80-call cooldown.
                    if (gps.Triggers.Right >= 0.5 && thePlayers[i].PrimaryFireTick > 80)
                    {
                        // This vector is TurretDirection turned a quarter turn, giving the
                        // sideways axis of the barrel. For example, a direction of (1, 0) gives an
                        // offset of (0, 1).
                        shootAngleOneOffset = new Vector2(-thePlayers[i].TurretDirection.Y, thePlayers[i].TurretDirection.X);
                        if (thePlayers[i].PrimaryWeapon.Equals(Parts[2])) //gun
                        {
                            // The basic gun never reduces PrimaryAmmunition, so it can always
                            // fire. It uses rotation 0, speed 3.5, shell health 10, the particle
                            // image, the cannon sound and a lifespan of 200.
                            newShell(i, thePlayers[i].TurretDirection * 30 * thePlayers[i].Scale, 0, 3.5f, 10, 0, 0, 200);
                            thePlayers[i].PrimaryFireTick = 0;
                            // Each shot raises the shake time to at least 28 without adding to it,
                            // so repeated cannon shots do not stack.
                            if (theScreen.QuakeTime < 28) theScreen.QuakeTime = 28;
                        }
                        else if(thePlayers[i].PrimaryWeapon.Equals(Parts[3])) //double barrel
                        {
                            // With fewer than 2 rounds nothing fires and the tick is not reset.
                            if (thePlayers[i].PrimaryAmmunition >= 2)
                            {
                                // For example, with Scale 1 and direction (0, -1), the sideways
                                // offset is (1, 0), so the two shells spawn at (5, -30) and (-5,
                                // -30) from the player.
                                newShell(i, thePlayers[i].TurretDirection * 30 * thePlayers[i].Scale + shootAngleOneOffset * 5, 0, 3.5f, 10, 0, 0, 200);
                                newShell(i, thePlayers[i].TurretDirection * 30 * thePlayers[i].Scale - shootAngleOneOffset * 5, 0, 3.5f, 10, 0, 0, 200);
                                thePlayers[i].PrimaryAmmunition -= 2;
                                thePlayers[i].PrimaryFireTick = 0;
                                if (theScreen.QuakeTime < 28) theScreen.QuakeTime = 28;
                            }

                        }
                        else if (thePlayers[i].PrimaryWeapon.Equals(Parts[4]))//sniper
                        {
                            if (thePlayers[i].PrimaryAmmunition >= 1)
                            {
                                // The sniper shell is rotated to match the turret and fires at
                                // speed 15 with shell health 20, the bullet image, the sniper
                                // sound and a lifespan of 260.
                                newShell(i, thePlayers[i].TurretDirection * 30 * thePlayers[i].Scale, thePlayers[i].TurretRotation, 15, 20, 2, 4, 260);
                                thePlayers[i].PrimaryAmmunition -= 1;
                                thePlayers[i].PrimaryFireTick = 0;
                                if (theScreen.QuakeTime < 28) theScreen.QuakeTime = 28;
                            }
                            
                        }

                        // The player falls back to the gun only when ammunition is exactly zero,
                        // and only on a pass where the trigger and the cooldown let this block
                        // run.
                        if (thePlayers[i].PrimaryAmmunition == 0 && !thePlayers[i].PrimaryWeapon.Equals(Parts[2]))
                        {
                            thePlayers[i].PrimaryWeapon = Parts[2];
                        }
                     }
                    thePlayers[i].SecondaryFireTick++;
                    // The left trigger has no shared cooldown, and each secondary weapon checks
                    // its own tick threshold below.
                    if (gps.Triggers.Left >= 0.5)
                    {
                        if (thePlayers[i].SecondaryWeapon != null)
                        {
                            if (thePlayers[i].SecondaryWeapon.Equals(Parts[5]))//minigun
                            {
                                // Fires a round once more than 5 calls have passed since the last
                                // one, far faster than the 80-call primary gate.
                                if (thePlayers[i].SecondaryFireTick > 5)
                                {
                                    if (thePlayers[i].SecondaryAmmunition >= 1)
                                    {
                                        shootAngleTwoOffset = new Vector2(-thePlayers[i].TurretDirection.Y, thePlayers[i].TurretDirection.X);
                                        // Spawns 18 units ahead, scaled, and 27 units to the
                                        // positive side of the turret. It uses speed 8, shell
                                        // health 3, the bullet image, the minigun sound and a
                                        // lifespan of 150.
                                        newShell(i, thePlayers[i].TurretDirection * 18 * thePlayers[i].Scale + shootAngleTwoOffset * 27, thePlayers[i].TurretRotation, 8, 3, 2, 2, 150);
                                        thePlayers[i].SecondaryAmmunition -= 1;
                                        thePlayers[i].SecondaryFireTick = 0;
                                        // Unlike the other weapons, this adds 5 to the shake time,
                                        // so shake builds up during sustained fire.
                                        theScreen.QuakeTime += 5;
                                    }

                                }
                               

                            }
                            else if (thePlayers[i].SecondaryWeapon.Equals(Parts[6]))//rocketlauncher
                            {
                                // Rockets need more than 100 calls of cooldown and at least 2
                                // rounds, because each volley fires one rocket from each side.
                                if (thePlayers[i].SecondaryFireTick > 100)
                                {
                                    if (thePlayers[i].SecondaryAmmunition >= 2)
                                    {
                                        shotAngleThreeOffset = new Vector2(-thePlayers[i].TurretDirection.Y, thePlayers[i].TurretDirection.X);
                                        // Both rockets use speed 2.75, shell health 20, the rocket
                                        // image, the rocket sound and a lifespan of 240. The
                                        // second rocket mirrors the first across the barrel axis.
                                        newShell(i, thePlayers[i].TurretDirection * 18 * thePlayers[i].Scale + shotAngleThreeOffset * 27, thePlayers[i].TurretRotation, 2.75f, 20, 1, 1, 240);
                                        newShell(i, thePlayers[i].TurretDirection * 18 * thePlayers[i].Scale - shotAngleThreeOffset * 27, thePlayers[i].TurretRotation, 2.75f, 20, 1, 1, 240);
                                        thePlayers[i].SecondaryAmmunition -= 2;
                                        thePlayers[i].SecondaryFireTick = 0;
                                        if (theScreen.QuakeTime < 28) theScreen.QuakeTime = 28;
                                    }
                                }
                            }
                            else if (thePlayers[i].SecondaryWeapon.Equals(Parts[7]))//flamethrower
                            {
                                // Flame spawns on the negative side of the turret, opposite the
                                // minigun, and a lifespan of 30 keeps its reach short.
                                if (thePlayers[i].SecondaryFireTick > 5)
                                {
                                    if (thePlayers[i].SecondaryAmmunition >= 1)
                                    {
                                        shootAngleFourOffset = new Vector2(-thePlayers[i].TurretDirection.Y, thePlayers[i].TurretDirection.X);
                                        newShell(i, thePlayers[i].TurretDirection * 18 * thePlayers[i].Scale - shootAngleFourOffset * 27, thePlayers[i].TurretRotation, 3.5f, 6, 3, 3, 30);
                                        // Flame particles appear at the same muzzle point as the
                                        // shell. The angle is the turret rotation minus a quarter
                                        // turn, passed twice.
                                        psc.AddParticles(thePlayers[i].Position + thePlayers[i].TurretDirection * 18 * thePlayers[i].Scale - shootAngleFourOffset * 27,
                                            thePlayers[i].TurretRotation - ((float)Math.PI / 2), thePlayers[i].TurretRotation - ((float)Math.PI / 2),
                                            .3f, 1f);
                                        // Ammunition and the tick change as soon as the shell is
                                        // requested, even if newShell found no free slot.
                                        thePlayers[i].SecondaryAmmunition -= 1;
                                        thePlayers[i].SecondaryFireTick = 0;
                                        theScreen.QuakeTime += 5;
                                    }
                                }
                            }
                        }

                        // Drops the secondary weapon once its rounds reach zero, and only on a
                        // pass where the left trigger is held.
                        if (thePlayers[i].SecondaryAmmunition == 0 && thePlayers[i].SecondaryWeapon != null)
                        {
                            thePlayers[i].SecondaryWeapon = null;
                        }
                    }

                    // The player updates after firing, so this pass's shells use the position and
                    // turret direction from before the move.
                    thePlayers[i].Update(gps);
                }
            }
        }

        /// <summary>
        /// Fires one shell for playerNum. positionOffset is relative to the player, speed becomes
        /// MovementRate, projectileImageIndex indexes Projectiles, and gunSoundIndex picks one of
        /// five tracks.
        /// </summary>
        public void newShell(int playerNum, Vector2 positionOffset, float rotationOffset, float speed, int projectileHealth, int projectileImageIndex, int gunSoundIndex, int lifeSpan)
        {
            ExplosionSmokeParticleSystem psc = (ExplosionSmokeParticleSystem)Game.Services.GetService(typeof(ExplosionSmokeParticleSystem));
            AudioManager theAudioManager = (AudioManager)Game.Services.GetService(typeof(AudioManager));
            // First-fit search: the lowest-numbered hidden slot in this player's row is reused.
            for (int i = 0; i < MAX_SHELLS; i++)
            {
                if (!playerShells[playerNum,i].IsVisible)
                {
                    // Fire is given a speed of 5, but the properties set just after it overwrite
                    // whatever Fire assigned, so rotation, speed and texture come from this call's
                    // arguments.
                    playerShells[playerNum, i].Fire(thePlayers[playerNum].Position + positionOffset, 5, thePlayers[playerNum].TurretDirection, lifeSpan, projectileHealth);
                    playerShells[playerNum,i].IsActive = true;
                    playerShells[playerNum,i].IsVisible = true;
                    playerShells[playerNum, i].Rotation = rotationOffset;
                    playerShells[playerNum, i].MovementRate = speed;
                    // Only indexes 0 to 3 of Projectiles are loaded, so index 4 would give the
                    // shell a null texture.
                    playerShells[playerNum, i].mSpriteTexture = Projectiles[projectileImageIndex];
                    // An index outside 0 to 4 fires the shell silently.
                    switch (gunSoundIndex)
                    {
                        case 0:
                            theAudioManager.playTrack("cannon_fire");
                            break;
                        case 1:
                            theAudioManager.playTrack("rocket_fire");
                            break;
                        case 2:
                            theAudioManager.playTrack("minigun_fire");
                            break;
                        case 3:
                            theAudioManager.playTrack("flamethrower");
                            break;
                        case 4:
                            theAudioManager.playTrack("sniper");
                            break;
                    }
                    // Muzzle smoke is added only when a slot was found, at the same point the
                    // shell spawns.
                    psc.AddParticles(thePlayers[playerNum].Position + positionOffset, thePlayers[playerNum].TurretRotation - ((float)Math.PI / 2), thePlayers[playerNum].TurretRotation - ((float)Math.PI / 2), .3f, .8f);
                    // Returning here means each call fires at most one shell.
                    return;
                }
            }
        }

        /// <summary>
        /// Players are updated from handleInput, and this method does not advance the Enemies
        /// array.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            // Runs every shell slot, hidden ones included.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < MAX_SHELLS; j++)
                {
                    playerShells[i,j].Update();
                }
            }
            foreach (Sprite upgrade in upgrades)
            {
                // Keeps active pickups inside x 10 to 1270 and below y 10. There is no lower
                // clamp, so a pickup that moves past y 750 is switched off.
                if (upgrade.IsActive && upgrade.IsVisible)
                {
                    if (upgrade.Position.X > 1270)
                        upgrade.Position.X = 1270;
                    if (upgrade.Position.X < 10)
                        upgrade.Position.X = 10;
                    if (upgrade.Position.Y < 10)
                        upgrade.Position.Y = 10;
                    // For example, an upgrade at y 751 turns inactive and hidden, which frees its
                    // slot.
                    if (upgrade.Position.Y > 750)
                    {
                        upgrade.IsActive = false;
                        upgrade.IsVisible = false;
                    }
                }
            }

            for (int i = 0; i < 50; i++)
            {
                enemyShells[i].Update();
            }
            for (int i = 0; i < TerrainFeatures.Count; i++)
            {
                TerrainFeatures[i].Update();
            }
            base.Update(gameTime);

        }

        /// <summary>
        /// Draw order sets the layering, from ground and terrain through upgrades, players, enemies
        /// and shells to the overlays on top. This method never calls Begin or End, so the shared
        /// batch must already be open when it runs.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            background[0].Draw(spriteManagerBatch);
            background[1].Draw(spriteManagerBatch);
            for (int i=0; i<TerrainFeatures.Count; i++)
            {
                TerrainFeatures[i].Draw(spriteManagerBatch);
            }
            for (int i = 0; i < 10; i++)
            {
                upgrades[i].Draw(spriteManagerBatch);
            }


            for (int i = 0; i < 4; i++)
            { 
                thePlayers[i].Draw(spriteManagerBatch);
            }

            // Only the enemies counted for this level are drawn.
            for (int i = 0; i < numOfEnemiesInLevel; i++)
            {
                Enemies[i].Draw(spriteManagerBatch);
            }
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < MAX_SHELLS; j++)
                {
                    playerShells[i, j].Draw(spriteManagerBatch);
                }
            }
            for (int i = 0; i < 50; i++)
            {
                enemyShells[i].Draw(spriteManagerBatch);
            }
            // The level counts as clear when no enemy anywhere in the pool is both visible and
            // active.
            bool levelClear = true;
            foreach (Enemy enemy in Enemies)
            {
                if (enemy.IsVisible && enemy.IsActive)
                {
                    levelClear = false;
                    break;
                }
            }
            if (levelClear)
            {
                // Seconds is the seconds part of the total real time, from 0 to 59, so the arrows
                // blink on during even seconds and off during odd ones.
                if (gameTime.TotalRealTime.Seconds%2==0&&!showScores)
                {
                    // Three go arrows, each 48 by 96, are drawn at the same height across the top
                    // of the screen.
                    spriteManagerBatch.Draw(GoArrow, new Rectangle(1100, 100, 48, 96), Color.White);
                    spriteManagerBatch.Draw(GoArrow, new Rectangle(132, 100, 48, 96), Color.White);
                    spriteManagerBatch.Draw(GoArrow, new Rectangle(612, 100, 48, 96), Color.White);
                }
            }
            if (showScores)
            {
                // Drawn at five times the font size, with no rotation, origin or effects.
                spriteManagerBatch.DrawString(scoreFont, "LEVEL CLEAR",new Vector2(200, 300), Color.Yellow, 0, Vector2.Zero, 5, 0, 0);
                
                // The panels form a two-by-two grid, players 1 and 2 on top at x 150 and 650 and
                // players 3 and 4 below at y 465. Each panel shows a title and, 50 units lower,
                // the score. Only active players get a panel.
                if (thePlayers[0].IsActive)
                {
                    spriteManagerBatch.Draw(highScoreBar, new Vector2(150, 200), Color.White);
                    spriteManagerBatch.DrawString(scoreFont, "Player 1 Score", new Vector2(170, 210), Color.Yellow);
                    spriteManagerBatch.DrawString(scoreFont, thePlayers[0].score.ToString(), new Vector2(170, 260), Color.Yellow);
                }

                if (thePlayers[1].IsActive)
                {
                    spriteManagerBatch.Draw(highScoreBar, new Vector2(650, 200), Color.White);
                    spriteManagerBatch.DrawString(scoreFont, "Player 2 Score", new Vector2(670, 210), Color.Yellow);
                    spriteManagerBatch.DrawString(scoreFont, thePlayers[1].score.ToString(), new Vector2(670, 260), Color.Yellow);
                }

                if (thePlayers[2].IsActive)
                {
                    spriteManagerBatch.Draw(highScoreBar, new Vector2(150, 465), Color.White);
                    spriteManagerBatch.DrawString(scoreFont, "Player 3 Score", new Vector2(170, 475), Color.Yellow);
                    spriteManagerBatch.DrawString(scoreFont, thePlayers[2].score.ToString(), new Vector2(170, 525), Color.Yellow);
                }

                if (thePlayers[3].IsActive)
                {
                    spriteManagerBatch.Draw(highScoreBar, new Vector2(650, 465), Color.White);
                    spriteManagerBatch.DrawString(scoreFont, "Player 4 Score", new Vector2(670, 475), Color.Yellow);
                    spriteManagerBatch.DrawString(scoreFont, thePlayers[3].score.ToString(), new Vector2(670, 525), Color.Yellow);
                }
            }
            base.Draw(gameTime);
        }

        /// <summary>
        /// Switches the scene off between levels. The pools stay allocated, and only the terrain
        /// list is emptied.
        /// </summary>
        public void hideManager()
        {
            background[0].IsVisible = false;
            background[1].IsVisible = false;
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < MAX_SHELLS; j++)
                {
                    playerShells[i, j].IsVisible = false;
                    playerShells[i, j].IsActive = false;
                }
            }
            // Players are deactivated but keep their visibility, which unhideManger checks to
            // decide whom to revive.
            for (int i = 0; i < 4; i++)
            {
                thePlayers[i].IsActive = false;
            }
            // Only the first numOfEnemiesInLevel enemies are hidden here.
            for (int i = 0; i < numOfEnemiesInLevel; i++)
            {
                Enemies[i].IsVisible = false;
                Enemies[i].IsActive = false;
            }
            for (int i = 0; i < 50; i++)
            {
                enemyShells[i].IsVisible = false;
                enemyShells[i].IsActive = false;

            }
            for (int i = 0; i < 10; i++)
            {
                upgrades[i].IsVisible = false;
                upgrades[i].IsActive = false;
            }   

            TerrainFeatures.Clear();
        }

        /// <summary>
        /// Resets the first numOfPlayers players for a fresh run and turns the ground back on.
        /// numOfPlayers must not exceed 4.
        /// </summary>
        public void unhideManger(int numOfPlayers)
        {
            // Every slot is zeroed first, so slots beyond numOfPlayers, or slots that are not
            // visible, stay at 0 health.
            for (int i = 0; i < 4; i++)
            {
                thePlayers[i].Health = 0;
            }
            for (int i = 0; i < numOfPlayers; i++)
            {
                // Only visible players are revived. They get full health at 100, 50 armor, the gun
                // with 100 rounds, no secondary weapon, zero rotations and a zero score.
                if (thePlayers[i].IsVisible)
                {
                    thePlayers[i].IsActive = true;
                    thePlayers[i].MaxHealth = 100;
                    thePlayers[i].MaxArmor = 100;
                    thePlayers[i].PrimaryWeapon = Parts[2];
                    thePlayers[i].SecondaryWeapon = null;
                    thePlayers[i].Health = thePlayers[i].MaxHealth;
                    thePlayers[i].Armor = 50;
                    thePlayers[i].Rotation = 0;
                    thePlayers[i].TurretRotation = 0;
                    thePlayers[i].PrimaryAmmunition = 100;
                    thePlayers[i].SecondaryAmmunition = 0;
                    thePlayers[i].score = 0;


                }
            }
            // Only shells still marked active become visible again. Shells cleared by hideManager
            // have IsActive false and stay hidden.
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < MAX_SHELLS; j++)
                {
                    if (playerShells[i, j].IsActive)
                    {
                        playerShells[i, j].IsVisible = true;
                    }
                }
            }
            background[0].IsVisible = true;
            background[0].IsActive = true;
            background[1].IsActive = true;
            background[1].IsVisible = true;
            for (int i = 0; i < 50; i++)
            {
                if (enemyShells[i].IsActive)
                    enemyShells[i].IsVisible = true;
            }
            // Only the first five upgrade slots are reset here.
            for (int i = 0; i < 5; i++)
            {
                upgrades[i].IsVisible = false;
                upgrades[i].IsActive = false;
            }
        }
    }
}
