using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Linq;

namespace NorveTia
{
    /// <summary>
    /// Enemy pieces for the player to kill
    /// </summary>
    public class Enemy : Sprite
    {
        /// <summary>
        /// Texture of the turret on top
        /// </summary>
        public Texture2D Turret;

        /// <summary>
        /// texture of the gun on the turret
        /// </summary>
        public Texture2D Weapon;

        /// <summary>
        /// how much the turret is rotated relative to the body
        /// </summary>
        public float TurretRotation;

        /// <summary>
        /// how fast this turret turns whenever it wants to face a different direction
        /// </summary>
        public float TurretRotationRate;

        /// <summary>
        /// point of rotation of the turret
        /// </summary>
        public Vector2 TurretOrigin;

        /// <summary>
        /// point of rotation with the gun on the turret
        /// </summary>
        public Vector2 WeaponOrigin;

        /// <summary>
        /// Aim vector of this enemy relative to the center of it's body
        /// </summary>
        public Vector2 Aim;

        /// <summary>
        /// The target vector from this enemy to the player
        /// </summary>
        public Vector2 Target;

        /// <summary>
        /// The index of the player this enemy is targeting
        /// </summary>
        public int TargetPlayer;

        public float TypeSpeedModifier;
        public Vector2 TargetLocation;


        /// <summary>
        /// Turret decision countdown in updates. An action is picked only when it reaches zero.
        /// </summary>
        public int ActionDelay = 10;
        public int MaxHealth = 100;

        public Enemy(SpriteManager Manager, Texture2D rotorTexture, Texture2D statorTexture, Texture2D weapon,
            int _Health, Vector2 position, float baseRotation, float scale, float Modifier)
            : base(Manager, statorTexture, position, _Health, 30)
        {
            Turret = rotorTexture;
            Weapon = weapon;
            TurretRotation = 0;
            
            Rotation = baseRotation;
           MaxHealth = _Health;

            Scale = scale;
            Aim = Vector2.UnitY;
            // Target is relative to the enemy: the first one is straight down, half the screen
            // height (720 / 2 = 360) away.
            Target = new Vector2(0, 720 * 0.5f);
            TypeSpeedModifier = Modifier;

            if (mSpriteTexture != null)
            {
                // Origin at the texture centre, so the body rotates and scales about its middle.
                Origin.X = mSpriteTexture.Width / 2.0f;
                Origin.Y = mSpriteTexture.Height / 2.0f;
                
            }
            if (Turret != null)
            {
                TurretOrigin.X = Turret.Width / 2.0f;
                // The turret pivots three quarters of the way down its texture rather than at its
                // centre.
                TurretOrigin.Y = Turret.Height * 0.75f;
            }


        }

        public override void Draw(SpriteBatch theSpriteBatch)
        {
            if (IsVisible && IsActive)
            {
                if (mSpriteTexture != null)
                {
                    // A 30% black copy shifted 7 pixels right acts as a drop shadow. It is drawn
                    // before the body.
                    theSpriteBatch.Draw(mSpriteTexture, Position + Vector2.UnitX * 7, null, new Color(0.0f, 0.0f, 0.0f, 0.3f), Rotation + MathHelper.PiOver2, Origin, Scale, SpriteEffects.None, Depth);
                    theSpriteBatch.Draw(mSpriteTexture, Position, null, color, Rotation + MathHelper.PiOver2, Origin, Scale, SpriteEffects.None, Depth);
                }

                if (Weapon != null)
                {
                    // The weapon shadow is shifted 10 pixels instead of 7.
                    theSpriteBatch.Draw(Weapon, Position + Vector2.UnitX * 10, null, new Color(0.0f, 0.0f, 0.0f, 0.3f), TurretRotation, WeaponOrigin, Scale, SpriteEffects.None, Depth);
                    theSpriteBatch.Draw(Weapon, Position, null, color, TurretRotation, WeaponOrigin, Scale, SpriteEffects.None, Depth);
                }
                if (Turret != null)
                {
                    
                    theSpriteBatch.Draw(Turret, Position, null, color, TurretRotation, TurretOrigin, Scale, SpriteEffects.None, Depth);
                }

            }

        }

        public override void Update()
        {
            if (IsActive && IsVisible)
            {

                Rotation += RotationSpeed;


                // Aim eases toward Target by one sixteenth of the gap each update. A gap of 160
                // closes by 10, leaving 150.
                Vector2 diff = Target - Aim;
                Aim += diff / 16;

                // Atan cannot take X = 0, so straight down and straight up are set directly. If
                // Aim is zero, the previous rotation is kept before the quarter turn below.
                if (Aim.X == 0)
                {
                    if (Aim.Y > 0)
                    {
                        TurretRotation = MathHelper.ToRadians(90);
                    }
                    else if (Aim.Y < 0)
                    {
                        TurretRotation = MathHelper.ToRadians(270);
                    }
                }
                else
                {
                    // Atan only covers -90 to 90 degrees. Adding Pi when X is negative covers the
                    // left half of the circle.
                    TurretRotation = (float)Math.Atan(Aim.Y / Aim.X);

                    if (Aim.X < 0)
                    {
                        TurretRotation += MathHelper.Pi;
                    }
                }
                // The quarter turn matches the PiOver2 added to the body rotation in Draw.
                TurretRotation += MathHelper.ToRadians(90);


                // Keeps Rotation between -2Pi and 2Pi so it never grows without bound.
                while (Rotation > 2 * MathHelper.Pi)
                {
                    Rotation -= 2 * MathHelper.Pi;
                }
                while (Rotation < -2 * MathHelper.Pi)
                {
                    Rotation += 2 * MathHelper.Pi;
                }

                Direction.X = (float)Math.Cos(Rotation);
                Direction.Y = (float)Math.Sin(Rotation);

                Position += Direction * MovementRate;

                

                // Clamps to 720 - 75 = 645, which keeps the enemy above the bottom 75 pixels.
                if (Position.Y > 720 - (100 * 0.75f))
                {
                    Position.Y = 720 - (100 * 0.75f);
                }
                
                // Horizontal limits are 50 on the left and 1230 on the right, each inset by the
                // scaled bounding radius.
                if (Position.X < BoundingRadius * Scale + 50)
                {
                    Position.X = BoundingRadius * Scale + 50;
                }

                if (Position.X > 1230 - BoundingRadius * Scale)
                {
                    Position.X = 1230 - BoundingRadius * Scale;
                }
                // Death ends the update before the tint is recalculated.
                if (Health < 1)
                {
                    Health = 0;
                    IsVisible = false;
                    IsActive = false;
                    return;
                }
                // The tint darkens evenly with lost health. At 50 of 100 health each channel is
                // 127, giving mid grey.
                color = new Color((byte)(255 * ((float)Health / (float)MaxHealth)), (byte)(255 * ((float)Health / (float)MaxHealth)), (byte)(255 * ((float)Health / (float)MaxHealth)));
            }

        }


    }
}
