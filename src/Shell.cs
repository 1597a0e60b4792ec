/*
 * A projectile sprite whose lifetime is counted in updates; Fire resets position, heading, speed,
 * health and lifetime, so one Shell can be reused after it expires.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace NorveTia
{
    public class Shell : Sprite
    {
    
        public Vector2 mSpeed;
                
        private int LifeSpan;
        private int LifeSpent;
        
        public Shell(SpriteManager manager, Vector2 startposition, Texture2D image, int lifeSpan, int health)
            : base(manager, image, startposition, health, 5)
        {

            Scale = .6f;

            LifeSpan = lifeSpan;

            Origin.X = image.Width / 2f;
            Origin.Y = image.Height / 2f;
        }

        /// <summary>
        /// With lifeSpan 3, the first three updates count LifeSpent up to 3 and move the shell; the
        /// fourth deactivates it before base.Update, so it moves no further.
        /// </summary>
        public override void Update()
        {
            if (LifeSpent >= LifeSpan)
            {
                IsVisible = false;
                IsActive = false;
            }
            else { LifeSpent++; }
            base.Update();
        }

        public void Fire(Vector2 theStartPosition,float theSpeed, Vector2 theDirection, int lifeSpan, int health)
        {
            Position = theStartPosition;
            Direction = theDirection;
            MovementRate = theSpeed;
            LifeSpent = 0;
            LifeSpan = lifeSpan;
            Health = health;
            IsVisible = true;
            IsActive = true;

        }


    }
}
