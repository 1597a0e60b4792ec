// Stand-in for XNA 3.1 (Microsoft.Xna.Framework): the game loop, components, services and
// game time. Run() steps at a fixed 60 a second, feeds standard input to the pad driver and
// prints each new screen to standard output; RunOneFrame() steps once for tests.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
    public class Game
    {
        static readonly TimeSpan StepTime = TimeSpan.FromTicks(166667);

        internal GraphicsDeviceManager graphicsDeviceManager;
        GraphicsDevice graphicsDevice;
        bool initialized;
        TimeSpan totalGameTime;

        public Game()
        {
            Components = new GameComponentCollection();
            Services = new GameServiceContainer();
            Content = new ContentManager(Services);
            // Pad state is static, so each new Game clears any pad input that an earlier one left
            // queued or held.
            GamePad.Reset();
        }

        public GameComponentCollection Components { get; private set; }

        public GameServiceContainer Services { get; private set; }

        public ContentManager Content { get; private set; }

        public GraphicsDevice GraphicsDevice
        {
            get { return graphicsDevice; }
        }

        /// <summary>Set once Exit() has been called.</summary>
        public bool ExitRequested { get; private set; }

        public void Exit()
        {
            ExitRequested = true;
        }

        /// <summary>
        /// Initializes the game, then steps at 60 a second until Exit() is called or standard
        /// input has ended and the pad driver has nothing left to play.
        /// </summary>
        public void Run()
        {
            Thread reader = new Thread(ReadStandardInput);
            reader.IsBackground = true;
            reader.Start();

            StartUp();
            Stopwatch clock = Stopwatch.StartNew();
            string lastScreen = null;
            long steps = 0;
            while (!ExitRequested)
            {
                Step(clock.Elapsed);
                steps++;

                string screen = SpriteBatch.FrameScreen();
                if (screen != lastScreen)
                {
                    Console.Out.Write(screen);
                    Console.Out.Flush();
                    lastScreen = screen;
                }

                if (GamePad.InputEnded && GamePad.IsIdle)
                {
                    break;
                }

                // Game time always advances by exactly one StepTime per step. When the loop falls
                // behind real time, this stub just runs the next step late, unlike XNA's
                // fixed-step loop, which runs extra Updates to catch up.
                TimeSpan due = TimeSpan.FromTicks(StepTime.Ticks * steps);
                while (clock.Elapsed < due)
                {
                    Thread.Sleep(1);
                }
            }
            OnExiting(this, EventArgs.Empty);
        }

        /// <summary>
        /// Initializes the game on the first call, then runs one step as Run() does, with real
        /// time equal to game time and nothing printed.
        /// </summary>
        public void RunOneFrame()
        {
            StartUp();
            Step(null);
        }

        static void ReadStandardInput()
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                GamePad.Send(line);
            }
            GamePad.EndInput();
        }

        void StartUp()
        {
            if (initialized)
            {
                return;
            }
            int width = 800;
            int height = 600;
            if (graphicsDeviceManager != null)
            {
                // The preferred size is read only here, at start-up, so later changes have no
                // effect; XNA applies them on GraphicsDeviceManager.ApplyChanges.
                width = graphicsDeviceManager.PreferredBackBufferWidth;
                height = graphicsDeviceManager.PreferredBackBufferHeight;
            }
            graphicsDevice = new GraphicsDevice(width, height);
            initialized = true;
            Initialize();
        }

        void Step(TimeSpan? realTime)
        {
            GamePad.Step();
            totalGameTime += StepTime;
            GameTime gameTime = new GameTime(StepTime, totalGameTime, realTime ?? totalGameTime);
            SpriteBatch.BeginFrame();
            Update(gameTime);
            Draw(gameTime);
            SpriteBatch.EndFrame();
        }

        protected virtual void Initialize()
        {
            // Indexed, so a component added while another initializes is initialized too.
            for (int i = 0; i < Components.Count; i++)
            {
                Components[i].Initialize();
            }
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        /// <summary>
        /// Never called by this stub; XNA calls it when graphics content is released.
        /// </summary>
        protected virtual void UnloadContent()
        {
        }

        protected virtual void Update(GameTime gameTime)
        {
            List<GameComponent> ordered = Components.OrderBy(c => c.UpdateOrder).ToList();
            foreach (GameComponent component in ordered)
            {
                if (component.Enabled)
                {
                    component.Update(gameTime);
                }
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            List<DrawableGameComponent> ordered = Components.OfType<DrawableGameComponent>()
                .OrderBy(c => c.DrawOrder).ToList();
            foreach (DrawableGameComponent component in ordered)
            {
                if (component.Visible)
                {
                    component.Draw(gameTime);
                }
            }
        }

        /// <summary>
        /// Empty here, and nothing is raised; in XNA, OnExiting raises the Game.Exiting event.
        /// </summary>
        protected virtual void OnExiting(object sender, EventArgs args)
        {
        }
    }

    public class GameComponent
    {
        public GameComponent(Game game)
        {
            Game = game;
            Enabled = true;
        }

        public Game Game { get; private set; }

        public bool Enabled { get; set; }

        public int UpdateOrder { get; set; }

        public virtual void Initialize()
        {
        }

        public virtual void Update(GameTime gameTime)
        {
        }
    }

    public class DrawableGameComponent : GameComponent
    {
        public DrawableGameComponent(Game game)
            : base(game)
        {
            Visible = true;
        }

        public GraphicsDevice GraphicsDevice
        {
            get { return Game.GraphicsDevice; }
        }

        public int DrawOrder { get; set; }

        public bool Visible { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            LoadContent();
        }

        protected virtual void LoadContent()
        {
        }

        protected virtual void UnloadContent()
        {
        }

        public virtual void Draw(GameTime gameTime)
        {
        }
    }

    /// <summary>
    /// A plain collection: unlike XNA's, it raises no ComponentAdded or ComponentRemoved events.
    /// </summary>
    public sealed class GameComponentCollection : Collection<GameComponent>
    {
    }

    public class GameServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            if (services.ContainsKey(type))
            {
                throw new ArgumentException("A service of type " + type.FullName + " is already present.");
            }
            services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            services.TryGetValue(type, out provider);
            return provider;
        }
    }

    public class GameTime
    {
        public GameTime(TimeSpan elapsedGameTime, TimeSpan totalGameTime, TimeSpan totalRealTime)
        {
            ElapsedGameTime = elapsedGameTime;
            TotalGameTime = totalGameTime;
            TotalRealTime = totalRealTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }

        public TimeSpan TotalGameTime { get; private set; }

        public TimeSpan TotalRealTime { get; private set; }
    }

    public class GraphicsDeviceManager
    {
        public GraphicsDeviceManager(Game game)
        {
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.graphicsDeviceManager = this;
        }

        public int PreferredBackBufferWidth { get; set; }

        public int PreferredBackBufferHeight { get; set; }
    }
}
