/*
 * Drives one player's tank. The constructor picks hull, turret, starting weapon and shield
 * textures from the sprite manager's Parts list and sets a per-player colour. Update(GamePadState)
 * turns and moves the tank from the sticks and recolours it from health, armour and ammunition.
 * Draw layers the shield, shadows and tank. Colours are rebuilt from OriginalColor on each active
 * update, so they track the current values rather than accumulating.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace NorveTia
{
    public class Player : Sprite
    {

        public PlayerIndex playerNum;

        Texture2D Turret;

        public Texture2D PrimaryWeapon, SecondaryWeapon;
        public float TurretRotation;
        public Vector2 TurretDirection;
        public Vector2 TurretOrigin;

        public Vector2 tankMove;

        public int MaxArmor = 100;
        public int MaxHealth = 100;
        public int Armor = 50;
        public int PrimaryAmmunition = 100;
        public int score;
        public int SecondaryAmmunition;
        public int PrimaryFireTick;
        public int SecondaryFireTick;
        public Color PrimaryWeaponColor=Color.White, SecondaryWeaponColor=Color.White;
        
        public Color OriginalColor;
        public Color ShieldColor;

        public Texture2D Shield;
        public Vector2 ShieldOrigin;
        

        /// <summary>
        /// Players start 50 pixels apart, so player 2 starts at (450, 500), with health 100 and
        /// bounding radius 30.
        /// </summary>
        public Player(SpriteManager manager, int playerNo) : base(manager, manager.Parts[0], new Vector2(350 + (playerNo *50), 500), 100, 30)
        {

            Scale = 2.0f;
            Turret = manager.Parts[1];
            TurretDirection = Vector2.UnitY;
            PrimaryWeapon = manager.Parts[2];
            SecondaryWeapon = null;
            // Height and Width report the turret's size, not the hull's; the turret pivot sits at
            // its horizontal centre, three quarters of the way down.
            height = Turret.Height;
            width = Turret.Width;
          
            TurretOrigin.X = Width / 2f;
            TurretOrigin.Y = Height * 3f / 4f;

            Origin.X = mSpriteTexture.Width / 2f;
            Origin.Y = mSpriteTexture.Height / 2f;

            Shield = manager.Parts[21];
            ShieldOrigin = new Vector2(Shield.Width / 2f, Shield.Height / 2f);

            // Numbers other than 2, 3 and 4 fall to the default, so player 1 and any out-of-range
            // number become PlayerIndex.One in red.
            switch (playerNo)
            {
                case 2:
                    playerNum = PlayerIndex.Two;
                    // OriginalColor keeps the full-health tint that Update scales down from.
                    OriginalColor = color = new Color(0, 0, .75f);
                    ShieldColor = Color.Blue;
                    break;
                case 3:
                    playerNum = PlayerIndex.Three;
                    OriginalColor = color = new Color(0, .75f, 0);
                    ShieldColor = Color.Green;
                    break;
                case 4:
                    playerNum = PlayerIndex.Four;
                    OriginalColor = color = new Color(.75f, .75f, 0);
                    ShieldColor = Color.Yellow;
                    break;
                default:
                    playerNum = PlayerIndex.One;
                    OriginalColor = color = new Color((.75f), 0, 0);
                    ShieldColor = Color.Red;
                    break;
            }

            PrimaryWeaponColor = color;


            
        }
        public override void Draw(SpriteBatch theSpriteBatch)
        {
            if (IsVisible && IsActive)
            {

                // The shield is drawn at 1.2 times the tank's scale so it extends past the hull,
                // and its alpha carries the armour level.
                theSpriteBatch.Draw(Shield, Position, null,ShieldColor, Rotation, ShieldOrigin, Scale*1.2f,SpriteEffects.None, Depth);
                
                // Shadow passes draw the hull and weapons in 30% translucent black, shifted 7 and
                // 10 pixels to the right, before the coloured tank.
                theSpriteBatch.Draw(mSpriteTexture, Position + Vector2.UnitX * 7, null, new Color(0f, 0f, 0f, 0.3f), Rotation, Origin, Scale, SpriteEffects.None, Depth);
                theSpriteBatch.Draw(PrimaryWeapon, Position + Vector2.UnitX * 10, null, new Color(0f, 0f, 0f, 0.3f), TurretRotation, TurretOrigin, Scale, SpriteEffects.None, Depth);
                // SecondaryWeapon pivots at a fixed (16, 31.5) instead of TurretOrigin.
                if(SecondaryWeapon != null)
                    theSpriteBatch.Draw(SecondaryWeapon, Position + Vector2.UnitX * 10, null, new Color(0f, 0f, 0f, 0.3f), TurretRotation, new Vector2(16, 31.5f) , Scale, SpriteEffects.None, Depth);
                
               theSpriteBatch.Draw(mSpriteTexture, Position, null, color, Rotation, Origin, Scale, SpriteEffects.None, Depth);

               theSpriteBatch.Draw(Turret, Position, null, color, TurretRotation, TurretOrigin, Scale, SpriteEffects.None, Depth);
               theSpriteBatch.Draw(PrimaryWeapon, Position, null, PrimaryWeaponColor, TurretRotation, TurretOrigin, Scale, SpriteEffects.None, Depth);
               if(SecondaryWeapon != null)
                   theSpriteBatch.Draw(SecondaryWeapon, Position, null, SecondaryWeaponColor , TurretRotation, new Vector2( 16, 31.5f), Scale, SpriteEffects.None, Depth);
            }
        }

        public void Update(GamePadState currentState)
        {
            if (IsVisible && IsActive)
            {
                float multi;

                // The hull darkens in proportion to health: at 50 of 100 health, a red channel of
                // about 191 becomes 95.
                multi = (float)Health / (float)MaxHealth;
                color.R = (byte)(OriginalColor.R * (multi));
                color.G = (byte)(OriginalColor.G * (multi));
                color.B = (byte)(OriginalColor.B * (multi));

                multi = (float)Armor / (float)MaxArmor;
                // Resetting from OriginalColor each frame replaces the ShieldColor set in the
                // constructor after the first update; only alpha varies, so 50 of 100 armour gives
                // alpha 127.
                ShieldColor = OriginalColor;
                ShieldColor.A = (byte)(255 * (multi));

                // The mounted weapon is identified by comparing textures with Parts entries;
                // Parts[4] reaches full brightness at 25 rounds and Parts[3] at 50.
                if (PrimaryWeapon.Equals(this.SpriteManager.Parts[2]))
                {
                    PrimaryWeaponColor = color;

                }
                else if (PrimaryWeapon.Equals(this.SpriteManager.Parts[4]))
                {
                    multi = PrimaryAmmunition / 25f;
                    PrimaryWeaponColor.R = (byte)(OriginalColor.R * (multi));
                    PrimaryWeaponColor.G = (byte)(OriginalColor.G * (multi));
                    PrimaryWeaponColor.B = (byte)(OriginalColor.B * (multi));
                }
                else if (PrimaryWeapon.Equals(this.SpriteManager.Parts[3]))
                {
                    multi = PrimaryAmmunition / 50f;
                    PrimaryWeaponColor.R = (byte)(OriginalColor.R * (multi));
                    PrimaryWeaponColor.G = (byte)(OriginalColor.G * (multi));
                    PrimaryWeaponColor.B = (byte)(OriginalColor.B * (multi));

                }
                // Secondary weapons shade grey by ammunition: Parts[6] with 15 rounds gives 15 /
                // 30 = 0.5, so each channel is 127.
                if (SecondaryWeapon != null)
                {
                    if (SecondaryWeapon.Equals(this.SpriteManager.Parts[5]))
                    {
                        multi = SecondaryAmmunition / 100f;
                    }
                    else if (SecondaryWeapon.Equals(this.SpriteManager.Parts[6]))
                    {
                        multi = SecondaryAmmunition / 30f;
                    }
                    else if (SecondaryWeapon.Equals(this.SpriteManager.Parts[7]))
                    {
                        multi = SecondaryAmmunition / 100f;
                    }
                    SecondaryWeaponColor.R = (byte)((255) * (multi));
                    SecondaryWeaponColor.G = (byte)(255 * (multi));
                    SecondaryWeaponColor.B = (byte)(255 * (multi));
                }

                // Left stick X turns the hull by up to 1/25 radian per update; the turret adds
                // right stick X to that, so it follows the hull and can also turn on its own.
                Rotation += (currentState.ThumbSticks.Left.X / 25);

                TurretRotation += ((currentState.ThumbSticks.Left.X + currentState.ThumbSticks.Right.X) / 25);

                // Rotation 0 gives the heading (0, -1), straight up the screen.
                Direction.Y = -(float)Math.Cos(Rotation);
                Direction.X = (float)Math.Sin(Rotation);

                TurretDirection.Y = -(float)Math.Cos(TurretRotation);
                TurretDirection.X =(float) Math.Sin(TurretRotation);

                // Left stick Y moves the tank forward or back along the heading by up to 2 pixels
                // per update; this overload moves the tank itself and does not call Sprite.Update.
                MovementRate = (currentState.ThumbSticks.Left.Y * 2);
                Position += (Direction * MovementRate) ;
                // A dead tank is clamped to 0 health and made inactive, which stops both this
                // method and Draw from acting on it until IsActive is set again.
                if (Health < 1 && IsActive)
                {
                    Health = 0;
                    IsVisible = true;
                    IsActive = false;
                }
            }
        }


    }
}
