using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace NorveTia
{
    /// <summary>
    /// Plays the music, the sound effects and the tank engine loops, and applies the volumes set
    /// in Options.
    /// </summary>
    class AudioManager : GameComponent
    {
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        AudioCategory musicCategory;
        AudioCategory soundEffectCategory;
        ScreenManager screenManager;
        SpriteManager spriteManager;

        Cue music;
        public Cue tankEngineIdle;
        public Cue tankEngineSound;

        public bool TankEngineSoundPlaying;
        public bool TankEngineIdleSoundPlaying;

        /// <summary>
        /// Volumes on the 0 to 10 scale of the Options screen.
        /// </summary>
        public static int MusicVolume = 10;
        public static int SoundEffectVolume = 10;

        public AudioManager(Game game)
            : base(game)
        {
        }

        public void LoadContent(ContentManager content)
        {
            audioEngine = new AudioEngine(Path.Combine(content.RootDirectory, "Audio/TankGameAudio.xgs"));
            waveBank = new WaveBank(audioEngine, Path.Combine(content.RootDirectory, "Audio/Wave Bank.xwb"));
            soundBank = new SoundBank(audioEngine, Path.Combine(content.RootDirectory, "Audio/Sound Bank.xsb"));
            musicCategory = audioEngine.GetCategory("Music");
            soundEffectCategory = audioEngine.GetCategory("Default");

            tankEngineIdle = soundBank.GetCue("tank_idle");
            tankEngineSound = soundBank.GetCue("tank_engine");
            screenManager = (ScreenManager)Game.Services.GetService(typeof(ScreenManager));
            spriteManager = (SpriteManager)Game.Services.GetService(typeof(SpriteManager));
        }

        /// <summary>
        /// Switches the music to the given cue; a cue that is already playing is left alone.
        /// </summary>
        public void playMusic(string cueName)
        {
            if (music != null && music.Name == cueName && music.IsPlaying)
            {
                return;
            }
            if (music != null)
            {
                music.Stop(AudioStopOptions.Immediate);
            }
            music = soundBank.GetCue(cueName);
            music.Play();
        }

        /// <summary>
        /// Plays a sound effect once.
        /// </summary>
        public void playTrack(string cueName)
        {
            soundBank.GetCue(cueName).Play();
        }

        public override void Update(GameTime gameTime)
        {
            musicCategory.SetVolume(MusicVolume / 10f);
            soundEffectCategory.SetVolume(SoundEffectVolume / 10f);

            // The engine loops only run while a game screen has focus: the moving loop while any
            // live tank moves, the idle loop while none does.
            bool inGame = false;
            bool moving = false;
            foreach (Screen screen in screenManager.Screens)
            {
                if (screen is MainGameplayScreen && screen.HasFocus)
                {
                    inGame = true;
                }
            }
            if (inGame)
            {
                foreach (Player player in spriteManager.thePlayers)
                {
                    if (player.IsActive && player.IsVisible && player.MovementRate != 0)
                    {
                        moving = true;
                    }
                }
            }
            TankEngineSoundPlaying = runEngine(tankEngineSound, inGame && moving);
            TankEngineIdleSoundPlaying = runEngine(tankEngineIdle, inGame && !moving);

            audioEngine.Update();
            base.Update(gameTime);
        }

        /// <summary>
        /// Plays or resumes an engine cue when it should run, and pauses it when it should not.
        /// Returns whether the cue is now playing.
        /// </summary>
        bool runEngine(Cue engine, bool run)
        {
            if (run)
            {
                if (engine.IsPaused)
                {
                    engine.Resume();
                }
                else if (!engine.IsPlaying)
                {
                    engine.Play();
                }
            }
            else if (engine.IsPlaying && !engine.IsPaused)
            {
                engine.Pause();
            }
            return run;
        }
    }
}
