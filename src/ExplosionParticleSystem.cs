using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace NorveTia
{
    /// <summary>
    /// custom particle system for creating large fiery explosions.
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystem
    {
        /// <summary>
        /// howManyEffects is passed to the base, which uses it to size its particle pool.
        /// </summary>
        public ExplosionParticleSystem(Game1 game, int howManyEffects)
            : base(game, howManyEffects)
        {
            // The system registers itself as a service, so only one instance may be created per
            // game; a second AddService for the same type throws.
            game.Services.AddService(typeof(ExplosionParticleSystem), this);
        }

        protected override void InitializeConstants()
        {
            // The texture is named here and loaded by the base, so it has to be set before the
            // base loads content.
            textureFilename = "Textures/explosion";

            // low initial speed
            minInitialSpeed = 40;
            maxInitialSpeed = 100;

            // acceleration is set per particle in InitializeParticle
            minAcceleration = 0.0f;
            // Both bounds are zero because InitializeParticle sets each particle's acceleration
            // itself.
            maxAcceleration = 0.0f;

            // lives for 0.5 to 1.0 seconds
            minLifetime = 0.5f;
            maxLifetime = 1.0f;

            minScale = 0.3f;
            maxScale = 1.0f;

            minNumParticles = 20;
            // Each explosion spawns 20 to 25 particles, which, together with howManyEffects, sets
            // how many particles can be alive at once.
            maxNumParticles = 25;

            // random rotation speed
            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            // additive blending is very good at creating fiery effects.
            spriteBlendMode = SpriteBlendMode.Additive;

            // A high draw order draws explosions after lower-ordered components, so they appear on
            // top.
            DrawOrder = 200;
        }

        
        /// <summary>
        /// Creates a particle and sets its position and velocity.
        /// </summary>
        protected override void InitializeParticle(Particle p, Vector2 where, float minAngle, float maxAngle, float minScaleFactor, float maxScaleFactor)
        {
            // First, call the base version of InitializeParticle to take care
            // of the basic things.
            base.InitializeParticle(p, where, minAngle, maxAngle, minScaleFactor, maxScaleFactor);

            // We initialize the Acceleration after the base InitializeParticle
            // just in case we want to reference the velocity of the particle.
            p.Acceleration = -p.Velocity / p.Lifetime;
        }
        
    }
}
