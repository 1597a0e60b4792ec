/*
 * Drives a boss enemy made of a body sprite plus a list of turret enemies that ride on it. The
 * constructor builds each turret from a type index and a body-relative offset. Each Update first
 * moves the body through the base enemy logic. It then places every active turret at its offset,
 * rotated with the body, and points the turret at its target player. On a random roll the turret
 * either fires or picks a new target. Firing checks the aim angle and a terrain line-of-sight
 * test, then takes shells from a shared pool of enemy shells, while WhichTurretsGotHit charges a
 * hit to the first turret struck or else to the body.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorveTia
{
    class Boss : Enemy
    {
        /// <summary>
        /// Turrets and TurretOffsets are parallel lists: entry i of one belongs to entry i of the
        /// other, and Update relies on this when it places each turret.
        /// </summary>
        public List<Enemy> Turrets;
        public List<Vector2> TurretOffsets;

        /// <summary>
        /// Constructor for the boss with tons of parameters
        /// </summary>
        /// <param name="manager">Sprite manager needed to create shells</param>
        /// <param name="Body">texture for the body of the boss</param>
        /// <param name="turretTypes">indicies of the turret types in order of which turret they will be on the boss</param>
        /// <param name="turretOffsets">a vector2 for each turret from the center of rotation of the body</param>
        /// <param name="scale">the scale of the enemy</param>
        /// <param name="health">Health of the boss</param>
        /// <param name="boundingRadius">Boss' bounding radius</param>
        /// <param name="speedModifier">the speed modifier</param>
        public Boss(SpriteManager manager, Texture2D Body, List<int> turretTypes, List<Vector2> turretOffsets, float scale, int health, int boundingRadius, float speedModifier)
            : base(manager, null, Body, null,health, Vector2.Zero, MathHelper.ToRadians(90), scale, speedModifier)
        {
            // Assigned after the base constructor runs, so collision uses the boss's own radius
            // rather than whatever the base set.
            this.BoundingRadius = boundingRadius;
            this.Turrets = new List<Enemy>();
            
            // Copies the offsets, so later changes to the caller's list do not move the turrets;
            // the loop below also indexes turretOffsets, so it needs at least as many entries as
            // turretTypes.
            this.TurretOffsets = new List<Vector2>(turretOffsets);
            // The InputManager is used here only to scale turret health by the number of players.
            InputManager inputManager = (InputManager)manager.Game.Services.GetService(typeof(InputManager));
            for (int i = 0; i < turretTypes.Count; i++)
            {
                // Each turret is an Enemy with no body texture. Its turret texture is Parts[type *
                // 2 + 9] and its gun is Parts[type + 2], the same entries Fire compares to choose
                // a weapon, so type 0 reaches the basic cannon branch. Starting health is 100 plus
                // 25 per extra player, so 3 players give 150. The starting position is the raw
                // offset until Update places the turret.
                this.Turrets.Add(new Enemy(manager, manager.Parts[turretTypes[i] * 2 + 9], null, manager.Parts[turretTypes[i] + 2], 100 + (inputManager.NumberOfPlayers - 1) * 25, turretOffsets[i], 0.0f, scale, 0.0f));
                // The gun pivots at its horizontal centre, three quarters of the way down, the
                // same way Enemy sets TurretOrigin for the turret texture.
                this.Turrets[i].WeaponOrigin.X = this.Turrets[i].Weapon.Width / 2f;
                this.Turrets[i].WeaponOrigin.Y = this.Turrets[i].Weapon.Height * 0.75f;
                // Scales Health and MaxHealth together by Difficulty / 2, so the turret starts at
                // full brightness in Enemy.Update: 150 stays 150 at difficulty 2 and becomes 225
                // at difficulty 3; the int cast drops fractions.
                this.Turrets[i].Health = this.Turrets[i].MaxHealth = (int)((float)this.Turrets[i].MaxHealth * (float)Game1.Difficulty / 2f);
                
            }       
        }

        public override void Update()
        {
            // The body moves first, so the turrets are placed from this frame's Position and
            // Rotation.
            base.Update();

            for (int i = 0; i < Turrets.Count; i++)
            {
                // Inactive turrets are skipped entirely, so they stop following the body and never
                // act again.
                if (Turrets[i].IsActive)
                {
                    Vector2 myVector;
                    // Rotates the stored offset with the body using θ = Rotation + 90°: x = cos
                    // θ·ox + sin θ·oy, y = sin θ·ox − cos θ·oy. At the starting Rotation of 90°, θ
                    // is 180°, so an offset of (20, 30) becomes (−20, 30).
                    myVector.X = (float)(Math.Cos(this.Rotation + MathHelper.ToRadians(90)) * TurretOffsets[i].X) + (float)Math.Sin(this.Rotation + MathHelper.ToRadians(90)) * TurretOffsets[i].Y;
                    myVector.Y = (float)(Math.Sin(this.Rotation + MathHelper.ToRadians(90)) * TurretOffsets[i].X) - (float)Math.Cos(this.Rotation + MathHelper.ToRadians(90)) * TurretOffsets[i].Y;

                    Turrets[i].Position.X = myVector.X + Position.X;
                    Turrets[i].Position.Y = myVector.Y + Position.Y;

                    // Target is relative to the turret; Enemy.Update moves Aim a sixteenth of the
                    // way toward it on each call, so the gun swings round over several frames.
                    Turrets[i].Target = SpriteManager.thePlayers[Turrets[i].TargetPlayer].Position - Turrets[i].Position;

                    // random.Next() is never negative, so actionChoice runs from 0 to 99. Below 40
                    // fires (40%), 40–69 retargets (30%) and 70–99 does nothing (30%). The roll
                    // only matters when ActionDelay is 0.
                    int actionChoice = SpriteManager.random.Next() % 100;
                    if (Turrets[i].ActionDelay == 0)
                    {
                        if (actionChoice < 40)
                        {
                            Fire(Turrets[i]);
                        }
                        else if (actionChoice < 70)
                        {
                            CheckAim(Turrets[i]);
                        }
                    }
                    // The countdown also runs in the frame where a delay was just set. After Fire
                    // sets 80, the turret can act again 80 updates later, and CheckAim's 1 drops
                    // straight to 0.
                    if (Turrets[i].ActionDelay > 0)
                    {
                        Turrets[i].ActionDelay--;
                    }
                    // Runs after the turret has been placed and aimed; it also clamps the turret
                    // to the play area and deactivates it once Health falls below 1.
                    Turrets[i].Update();
                }

            }

        }

        public override void Draw(SpriteBatch theSpriteBatch)
        {
            base.Draw(theSpriteBatch);
            // Turrets are drawn after the body and only while the boss is active; each turret's
            // own Draw also skips it unless it is visible and active.
            for (int i = 0; i < Turrets.Count && IsActive; i++)
            {
                Turrets[i].Draw(theSpriteBatch);
            }
        }

        /// <summary>
        /// Applies the damage of a shell to the first active turret it hit, or to the boss body if no turret was hit
        /// </summary>
        /// <param name="shell">Shell that hit the boss</param>
        public void WhichTurretsGotHit(Shell shell, ExplosionSmokeParticleSystem smoke, ExplosionParticleSystem fire)
        {
            // Collision uses 3D spheres on the z = 0 plane, which amounts to a circle overlap test
            // in 2D.
            BoundingSphere shellSphere = new BoundingSphere(new Vector3(shell.Position, 0), shell.BoundingRadius);
            bool indexFound = false;
            for (int i = 0; i < Turrets.Count && !indexFound; i++)
            {
                // Turret hit spheres are three times the turret's bounding radius. Turrets are
                // tested in list order and the loop stops at the first active one that overlaps,
                // so one shell damages at most one turret.
                BoundingSphere bt = new BoundingSphere(new Vector3(Turrets[i].Position, 0), Turrets[i].BoundingRadius * 3);
                if (bt.Intersects(shellSphere) && Turrets[i].IsActive)
                {
                    // Health is taken both ways: the turret loses the shell's health and the shell
                    // loses the turret's health from before the hit. A turret at 40 hit by a shell
                    // of 10 ends at 30 and the shell at −30; a shell of 50 leaves the turret at
                    // −10 and the shell at 10.
                    int temp = Turrets[i].Health;


                    Turrets[i].Health -= shell.Health;
                    shell.Health -= temp;

                    indexFound = true;
                }
            }

            // The body takes the hit only when no active turret overlapped, with the same
            // exchange: body 500 and shell 10 give body 490 and shell −490.
            if (!indexFound)
            {
                int temp = Health;

                Health -= shell.Health;
                shell.Health -= temp;
            }

            // Smoke and fire bursts appear at the shell's position whether a turret or the body
            // was hit.
            smoke.AddParticles(shell.Position, 0, MathHelper.TwoPi, 1, 2.0f);
            fire.AddParticles(shell.Position, 0, MathHelper.TwoPi, 1, 2.0f);

        }

        private void Fire(Enemy thisEnemy)
        {
            ScreenManager screenManager = (ScreenManager)this.SpriteManager.Game.Services.GetService(typeof(ScreenManager));
            Vector2 angle = thisEnemy.Aim;
            Vector2 targetLocation = this.SpriteManager.thePlayers[thisEnemy.TargetPlayer].Position - thisEnemy.Position;

            float angleDistance = angle.Length();

            // The angle in radians, from 0 to π, between the current Aim and the direction to the
            // target player. If either vector has zero length the division gives NaN, which fails
            // the 0.30 test below, so no shot is fired.
            float angleBetween = (float)Math.Acos(Vector2.Dot(angle, targetLocation) / (angleDistance * targetLocation.Length()));

            Vector2 shellPath;
            Vector2 P0;
            Vector2 terrainPosition;
            bool intersects = false;

            shellPath = targetLocation;


            for (int i = 0; i < this.SpriteManager.TerrainFeatures.Count && !intersects; i++)
            {
                if (this.SpriteManager.TerrainFeatures[i].IsActive)
                {
                    P0 = this.SpriteManager.TerrainFeatures[i].Position - thisEnemy.Position;
                    // Projects the terrain centre onto the line of the shot. The shot counts as
                    // blocked if that point is within the terrain's bounding radius of the centre.
                    // The projection is held to the segment from the turret to the player.
                    terrainPosition = shellPath * MathHelper.Clamp(Vector2.Dot(P0, shellPath) / Vector2.Dot(shellPath, shellPath), 0, 1);

                    // Moving the closest point back to world space and then relative to the
                    // terrain centre gives the distance from that centre to the segment. With the
                    // turret at (0,0), the player at (100,0) and terrain at (50,10) with radius
                    // 15, the point is (50,0), which is 10 from the centre, so the shot is
                    // blocked.
                    terrainPosition += thisEnemy.Position;

                    terrainPosition -= this.SpriteManager.TerrainFeatures[i].Position;
                    if (terrainPosition.Length() < SpriteManager.TerrainFeatures[i].BoundingRadius)
                    {
                        intersects = true;
                        break;
                    }

                }
            }

            // A shot needs the aim within 0.30 rad (about 17°) of the player, an active target
            // player and a clear line.
            if (angleBetween < 0.30 && this.SpriteManager.thePlayers[thisEnemy.TargetPlayer].IsActive && !intersects)
            {
                // perpendicularPlus is a 60-unit vector along Aim and serves as the muzzle offset.
                // perpendicularNormal is a unit vector at right angles to Aim and shifts shots
                // sideways.
                Vector2 perpendicularPlus = Vector2.Normalize(thisEnemy.Aim) * 60.0f;
                Vector2 perpendicularNormal = new Vector2(-perpendicularPlus.Y / 60.0f, perpendicularPlus.X / 60.0f);
                // The gun texture picks the weapon: Parts[2] to Parts[7] select the six branches.
                // Each branch passes createShell an offset, sprite rotation, speed, shell health,
                // projectile image, sound and lifespan.
                if (thisEnemy.Weapon.Equals(this.SpriteManager.Parts[2])) //basic cannon turned on boss, very slow speed
                {
                    createShell(thisEnemy, perpendicularPlus, 0.0f, 3.5f, 10, 0, 0, 200);
                    
                    thisEnemy.ActionDelay = 80;
                    // Raises QuakeTime to at least 28 without cutting short a longer shake that is
                    // already running.
                    if (screenManager.QuakeTime < 28)
                    {
                        screenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(this.SpriteManager.Parts[3]))//double barrel on boss
                {
                    

                    // Two shells, 5 units either side of the barrel axis.
                    createShell(thisEnemy, perpendicularPlus + perpendicularNormal * 5.0f, 0.0f, 3.5f, 10, 0, 0, 200);
                    createShell(thisEnemy, perpendicularPlus - perpendicularNormal * 5.0f, 0.0f, 3.5f, 10, 0, 0, 200);
 
                    thisEnemy.ActionDelay = 80;
                    if (screenManager.QuakeTime < 28)
                    {
                        screenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(this.SpriteManager.Parts[4])) //sniper
                {
                    // The muzzle offset is half length (30 units). This is the fastest shell
                    // (speed 15) with the longest lifespan (260) and the longest reload (100).
                    createShell(thisEnemy, perpendicularPlus * 0.5f, thisEnemy.TurretRotation, 15.0f, 20, 2, 4, 260);
                   
                    thisEnemy.ActionDelay = 100;
                    if (screenManager.QuakeTime < 28)
                    {
                        screenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(this.SpriteManager.Parts[5])) //minigun on boss
                {
                    // Offset 18 along the aim and 27 to one side. A reload of 5, plus QuakeTime
                    // adding 5 per shot, makes the shake build up under sustained fire.
                    createShell(thisEnemy, perpendicularPlus*0.3f + perpendicularNormal * 27.0f, thisEnemy.TurretRotation, 8.0f, 3, 2, 2, 150);
                    
                    thisEnemy.ActionDelay = 5;
                    screenManager.QuakeTime += 5;
                }
                else if (thisEnemy.Weapon.Equals(this.SpriteManager.Parts[6])) //rocket launcher
                {
                    // Two rockets, 27 units either side of the axis; they have the lowest speed
                    // (2.75) but health 20.
                    createShell(thisEnemy, perpendicularPlus * 0.3f + perpendicularNormal * 27.0f, thisEnemy.TurretRotation, 2.75f, 20, 1, 1, 240);
                    createShell(thisEnemy, perpendicularPlus*0.3f - perpendicularNormal * 27.0f, thisEnemy.TurretRotation, 2.75f, 20, 1, 1, 240);
                    
                    thisEnemy.ActionDelay = 80;
                    if (screenManager.QuakeTime < 28)
                    {
                        screenManager.QuakeTime = 28;
                    }
                }
                else if (thisEnemy.Weapon.Equals(this.SpriteManager.Parts[7])) //flame
                {
                    // A short-lived shell (lifespan 30) plus fire particles at the same muzzle
                    // point, both angled along TurretRotation minus 90°.
                    ExplosionParticleSystem fire = (ExplosionParticleSystem)SpriteManager.Game.Services.GetService(typeof(ExplosionParticleSystem));
                    createShell(thisEnemy, perpendicularPlus * 0.3f - perpendicularNormal * 27.0f, thisEnemy.TurretRotation, 3.5f, 3, 3, 3, 30);
                    fire.AddParticles(thisEnemy.Position + perpendicularPlus * 0.3f - perpendicularNormal * 27.0f, thisEnemy.TurretRotation - MathHelper.ToRadians(90), thisEnemy.TurretRotation - MathHelper.ToRadians(90), 0.3f, 1f);
                    thisEnemy.ActionDelay = 5;
                    screenManager.QuakeTime += 5;
                }
            }
            else if (!this.SpriteManager.thePlayers[thisEnemy.TargetPlayer].IsActive || intersects)
            {
                // Picks another player when the target is gone or terrain blocks the line. An aim
                // that is merely off-angle with a clear line does nothing here, and Enemy.Update
                // keeps turning Aim toward Target.
                CheckAim(thisEnemy);
            }

            // Runs on every Fire call, whichever branch was taken.
            thisEnemy.TurretRotationRate = 0;
        }
        private void CheckAim(Enemy thisEnemy)
        {
            // Zeroes spin and movement so the turret's own Update does not drift it away from the
            // spot Boss.Update placed it on.
            thisEnemy.RotationSpeed = 0;
            thisEnemy.MovementRate = 0;
            // Draws an index from 0 to 3, so thePlayers needs at least four entries; an inactive
            // pick leaves the current target unchanged.
            int newPlayer = this.SpriteManager.random.Next() % 4;
            if (this.SpriteManager.thePlayers[newPlayer].IsActive)
            {
                thisEnemy.TargetPlayer = newPlayer;
                thisEnemy.Target = this.SpriteManager.thePlayers[thisEnemy.TargetPlayer].Position - thisEnemy.Position;
            }
            // This delay is counted down in the same Boss.Update, so the turret may roll again on
            // the next update.
            thisEnemy.ActionDelay = 1;
        }

        public void createShell(Enemy enemy, Vector2 positionOffset, float rotationOffset, float speed, int projectileHealth, int projectileImageIndex, int gunSoundIndex, int lifeSpan)
        {
            ExplosionSmokeParticleSystem smoke = (ExplosionSmokeParticleSystem)SpriteManager.Game.Services.GetService(typeof(ExplosionSmokeParticleSystem));
            AudioManager audio = (AudioManager)SpriteManager.Game.Services.GetService(typeof(AudioManager));
               // Scans the first 50 enemy shells for one that is not visible and uses only the
               // first one found. If all 50 are in flight, the shot, its sound and its smoke are
               // all dropped.
               for (int i = 0; i < 50; i++)
                {
                    if (!SpriteManager.enemyShells[i].IsVisible)
                    {
                        // The shell travels along the normalized Aim; rotationOffset only sets the
                        // sprite's drawn Rotation.
                        this.SpriteManager.enemyShells[i].Fire(enemy.Position + positionOffset,
                            speed, Vector2.Normalize(enemy.Aim), lifeSpan, projectileHealth);
                        this.SpriteManager.enemyShells[i].IsActive = true;
                        this.SpriteManager.enemyShells[i].IsVisible = true;
                        this.SpriteManager.enemyShells[i].Rotation = rotationOffset;
                        this.SpriteManager.enemyShells[i].mSpriteTexture = this.SpriteManager.Projectiles[projectileImageIndex];
                       // Sound indices 0 to 4 select a track; any other index plays nothing.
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
                            default:
                                 break;
                        }


                       // A smoke puff at the muzzle point, angled along TurretRotation minus 90°.
                       smoke.AddParticles(enemy.Position + positionOffset, enemy.TurretRotation - MathHelper.ToRadians(90), enemy.TurretRotation - MathHelper.ToRadians(90), 0.3f, 0.8f);

                        break;
                    }
                }
        }
    }
}
