/*
 * Base for drawn game objects. It holds position, heading, speed, rotation, scale, tint, health
 * and an active flag, and draws the texture's Source rectangle about Origin. Each Update first
 * retires a sprite with no health and then moves it by Direction times MovementRate. Subclasses
 * build on these fields and override Draw or Update.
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
    public class Sprite
    {
        protected SpriteManager SpriteManager;

        //Position and Movement
        public Vector2 Position = Vector2.Zero;
        public float MovementRate;
        public float Rotation;
        public float RotationSpeed;
        public float Scale = 1.0f;
        protected Vector2 Origin;

        //Graphics Related
        public Texture2D mSpriteTexture;
        protected int height;
        protected int width;
        public bool IsVisible = true;
        public Color color = Color.White;
        public float Depth;
        public byte alphaValue = 255;

        //State Objects
        public int Health;
        /// <summary>
        /// Defaults to false, so a new sprite neither draws nor moves until something sets it, as
        /// Shell.Fire does.
        /// </summary>
        public bool IsActive;
        public int respawnTime = 1;
        public int timeToRespawn;

        /// <summary>
        /// Defaults to (0, 1), which points down the screen.
        /// </summary>
        public Vector2 Direction = Vector2.UnitY;

        public int Height
        {
            get { return height; }
        }

        public int Width
        {
            get { return width; }
        }

        public int BoundingRadius;

        public Rectangle Source;

        public Sprite(SpriteManager manager, Texture2D texture, Vector2 position, int health, int boundingRadius)
        {
            SpriteManager = manager;
            mSpriteTexture = texture;
            if (texture != null)
            {
                height = mSpriteTexture.Height;
                width = mSpriteTexture.Width;
            }
            Position = position;
            // A null texture leaves width and height at 0, giving a zero Origin and an empty
            // Source rectangle.
            Origin = new Vector2(width / 2f, height / 2f);
            Health = health;
            BoundingRadius = boundingRadius;
            Source = new Rectangle( 0, 0, width, height);
        }

        public Sprite(SpriteManager manager, Texture2D texture, Vector2 position, float rotation, Vector2 origin, float scale)
        {
            SpriteManager = manager;
            mSpriteTexture = texture;
            if (texture != null)
            {
                height = mSpriteTexture.Height;
                width = mSpriteTexture.Width;
            }
            Position = position;
            this.Rotation = rotation;
            this.Origin = origin;
            this.Scale = scale;
            // This constructor fixes health and bounding radius at 10 instead of taking them as
            // arguments.
            Health = 10;
            BoundingRadius = 10;
            Source = new Rectangle(0, 0, width, height);
        }

        public virtual void Draw(SpriteBatch theSpriteBatch)
        {
            if (IsVisible && IsActive)
                theSpriteBatch.Draw(mSpriteTexture, Position, Source, color,Rotation, Origin, Scale, SpriteEffects.None, Depth);
        }

        public virtual void Update()
        {
            // Health below 1 clamps to 0 and hides and deactivates the sprite, so the movement
            // step below is skipped in that same call.
            if (Health < 1 && IsActive)
            {
                Health = 0;
                IsVisible = false;
                IsActive = false;
            }
            if (IsActive && IsVisible)
            {
                Position += (Direction * MovementRate);
            }
        }




    }
}
