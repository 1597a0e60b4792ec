using Microsoft.Xna.Framework;

namespace NorveTia
{
    /// <summary>
    /// One pooled particle; ParticleSystem reuses it once it is no longer active.
    /// </summary>
    public class Particle
    {
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;
        public float Lifetime;
        public float TimeSinceStart;
        public float Scale;
        public float Rotation;
        public float RotationSpeed;
        public bool Active;

        public void Initialize(Vector2 position, Vector2 velocity, Vector2 acceleration,
            float lifetime, float scale, float rotationSpeed)
        {
            Position = position;
            Velocity = velocity;
            Acceleration = acceleration;
            Lifetime = lifetime;
            Scale = scale;
            RotationSpeed = rotationSpeed;
            TimeSinceStart = 0.0f;
            Active = true;
        }

        public void Update(float dt)
        {
            Velocity += Acceleration * dt;
            Position += Velocity * dt;
            Rotation += RotationSpeed * dt;

            TimeSinceStart += dt;
            // The particle dies once it has lived its whole lifetime.
            if (TimeSinceStart >= Lifetime)
            {
                Active = false;
            }
        }
    }
}
