using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace NorveTia
{
    /// <summary>
    /// Abstract base class for particle systems.
    ///	Handles loading the texture, initializing and updating the particles,
    ///	and drawing them with the correct alpha blending mode.
    /// </summary>
    public abstract class ParticleSystem : DrawableGameComponent
    {
        /// <summary>
        /// DrawOrder values for the two blend modes; alpha-blended systems use the lower value, so
        /// they draw before additive ones.
        /// </summary>
        public const int AlphaBlendDrawOrder = 100;
        public const int AdditiveDrawOrder = 200;

        SpriteBatch particleBatch;
        Game1 game;
        Texture2D texture;
        Vector2 origin;

        int howManyEffects;

        /// <summary>
        /// A fixed pool sized in Initialize; particles are reused and never reallocated.
        /// </summary>
        public Particle[] particles;

        /// <summary>
        /// Holds the inactive particles from the particles array; a particle is taken off when
        /// spawned and put back when it dies.
        /// </summary>
        public Queue<Particle> freeParticles;

        ScreenManager ScreenManager;

        /// <summary>
        /// The derived particle system constructor must fill in these constants:
        ///	minNumParticles, maxNumParticles, textureFilename, minInitialSpeed,
        ///	maxInitialSpeed, minAcceleration, maxAcceleration, minRotationSpeed,
        ///	maxRotationSpeed, minLifetime, maxLifetime, minScale maxScale,
        ///	and spriteBlendMode.
        /// </summary>
        protected int minNumParticles;
        protected int maxNumParticles;
        protected string textureFilename;

        protected float minInitialSpeed;
        protected float maxInitialSpeed;

        protected float minAcceleration;
        protected float maxAcceleration;

        protected float minRotationSpeed;
        protected float maxRotationSpeed;

        protected float minLifetime;
        protected float maxLifetime;

        protected float minScale;
        protected float maxScale;

        protected SpriteBlendMode spriteBlendMode;



        /// <summary>
        /// Called at the start of Initialize, before the pool size is computed, so maxNumParticles
        /// must be set there.
        /// </summary>
        protected abstract void InitializeConstants();

        public int FreeParticleCount
        {
            get { return freeParticles.Count; }
        }
        Random random = new Random();

        protected ParticleSystem(Game1 game, int howManyEffects)
            : base(game)
        {
            this.game = game;
            this.howManyEffects = howManyEffects;
        }

        public override void Initialize()
        {
            InitializeConstants();

            //maxParticles is an upper bound on how many live particles there will be
            //at any moment in time, used to allocate initial array: larger
            //systems will need more
            particles = new Particle[howManyEffects * maxNumParticles];

            //fill up the queue with free particles, one for each index
            freeParticles = new Queue<Particle>(howManyEffects * maxNumParticles);
            // Every particle starts out free, so the queue begins at full capacity, howManyEffects
            // * maxNumParticles.
            for (int i = 0; i < particles.Length; i++)
            {
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }

            base.Initialize();
        }
        protected override void LoadContent()
        {
            particleBatch = new SpriteBatch(Game.GraphicsDevice);
            ScreenManager = (ScreenManager)Game.Services.GetService(typeof(ScreenManager));

            // This fails at load time rather than at draw time if a subclass never set a texture.
            if (String.IsNullOrEmpty(textureFilename))
            {
                string message = "textureFilename wasn't set properly, so the " +
                    "particle system doesn't know what texture to load. Make " +
                    "sure your particle system's InitializeConstants function " +
                    "properly sets textureFilename.";
                throw new InvalidOperationException(message);
            }

            //all particles share a single texture
            texture = game.Content.Load<Texture2D>(textureFilename);
            // The origin is the centre of the texture, so particles rotate and scale about their
            // centre; integer division drops the half pixel for odd sizes.
            origin.X = texture.Width / 2;
            origin.Y = texture.Height / 2;

            base.LoadContent();

        }
        /// <summary>
        /// Adds a burst of particles to the particle engine-- you'll need to
        /// call this as often as you need more particles added on the screen
        /// </summary>
        public void AddParticles(Vector2 where, float minAngle, float maxAngle, float minScale, float maxScale)
        {
            // The number of particles to add.
            int numParticles = random.Next(minNumParticles, maxNumParticles);

            //set up all the numParticles variables, taking them off 
            //the free particles queue
            for (int i = 0; (i < numParticles) && (freeParticles.Count > 0); i++)
            {
                Particle p = freeParticles.Dequeue();

                InitializeParticle(p, where, minAngle, maxAngle, minScale, maxScale);
            }
        }

        protected virtual void InitializeParticle(Particle p, Vector2 where,
            float minAngle, float maxAngle, float minScaleFactor, float maxScaleFactor)
        {
            float angle = RandomBetween(minAngle, maxAngle);
            Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));

            float velocity = RandomBetween(minInitialSpeed, maxInitialSpeed);
            // Acceleration follows the same direction as velocity, so negative values slow the
            // particle along its path.
            float acceleration = RandomBetween(minAcceleration, maxAcceleration);
            float lifetime = RandomBetween(minLifetime, maxLifetime);
            float scale = RandomBetween(minScaleFactor, maxScaleFactor);
            float rotationSpeed = RandomBetween(minRotationSpeed, maxRotationSpeed);

            p.Initialize(where, velocity * direction, acceleration * direction,
                lifetime, scale, rotationSpeed);
        }

        protected virtual Vector2 PickRandomDirection()
        {
            float angle = RandomBetween(0, MathHelper.TwoPi);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }
        public override void Update(GameTime gameTime)
        {
            float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;

            foreach (Particle p in particles)
            {
                // Particles only age and move while exactly two screens are on the stack;
                // otherwise they freeze, and they are not returned to the pool.
                if (p.Active && ScreenManager.Screens.Count == 2)
                {
                    p.Update(dt);

                    //if the update finished the life of the partilce, add it back
                    //to the particle free list so we can use it again: this
                    //garbage collection free memory managment system is critical
                    //for speed
                    if (!p.Active)
                        freeParticles.Enqueue(p);
                }
            }

            base.Update(gameTime);
        }
        public override void Draw(GameTime gameTime)
        {
            //Tell sprite batch to begin, using the spriteBlendMode specified in
            //initializeConstants
            particleBatch.Begin(spriteBlendMode);

            //Compute particle fade out based on lifetime
            foreach (Particle p in particles)
            {
                // This uses the same two-screen condition as Update, so frozen particles are
                // hidden as well.
                if (p.Active && ScreenManager.Screens.Count == 2)
                {
                    //Normalize the age of particle
                    float lifetime = p.TimeSinceStart / p.Lifetime;

                    //For alpha lighting
                    float alpha = 4 * lifetime * (1 - lifetime);
                    Color color = new Color(new Vector4(1, 1, 1, alpha));

                    //make the particle grow
                    float scale = p.Scale * (.1f + .2f * lifetime);

                    //Draws the particle from a texture
                    particleBatch.Draw(texture, p.Position, null, color,
                        p.Rotation, origin, scale, SpriteEffects.None, 0);
                }

            }

            particleBatch.End();

            base.Draw(gameTime);
        }

        //Returns a random float between min and max values
        public float RandomBetween(float minValue, float maxValue)
        {
            // If max is below min the span is negative, and the result still lies between the two
            // values.
            float span = maxValue - minValue;
            //get a random number on the 0 to 1 scale and squeeze it to fit
            //our span by multiply it out and adding our minValue
            return (float)(minValue + (random.NextDouble() * span));
        }


    }

}
