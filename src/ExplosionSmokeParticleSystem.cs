/*
 * Configures the shared particle engine to emit slow, fading smoke puffs. The constructor
 * registers the instance as a game service so screens can look it up. InitializeConstants fills
 * the ranges that the base class reads when it sizes its particle pool and spawns each burst.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace NorveTia
{
    /// <summary>
    /// Creates an explosion-styled particle system by implementing the abstract
    /// ParticleSystem base class.
    /// </summary>
    public class ExplosionSmokeParticleSystem : ParticleSystem
    {
        public ExplosionSmokeParticleSystem(Game1 game, int howManyEffects)
            : base(game, howManyEffects)
        {
            game.Services.AddService(typeof(ExplosionSmokeParticleSystem), this);
        }

        protected override void InitializeConstants()
        {
            textureFilename = "Textures/smoke";

            minInitialSpeed = 20;
            maxInitialSpeed = 80;

            minAcceleration = -10;
            // RandomBetween accepts a reversed range, so acceleration falls between -50 and -10.
            // Because it is multiplied by the launch direction, it pulls against the velocity and
            // slows each puff.
            maxAcceleration = -50;

            minLifetime = .8f;
            maxLifetime = 1.2f;

            minScale = 1.0f;
            maxScale = 2.0f;

            //making these smaller reduces smokey effect
            minNumParticles = 10;
            // random.Next excludes its upper bound, so a burst holds 10 to 19 particles. The pool
            // size is maxNumParticles times the effect count, which is 40 for the two effects
            // Game1 asks for.
            maxNumParticles = 20;

            minRotationSpeed = -MathHelper.PiOver4;
            maxRotationSpeed = MathHelper.PiOver4;

            spriteBlendMode = SpriteBlendMode.AlphaBlend;

            // Lower DrawOrder values draw first, so smoke draws ahead of any system using
            // AdditiveDrawOrder.
            DrawOrder = AlphaBlendDrawOrder;
        }
    }
}
