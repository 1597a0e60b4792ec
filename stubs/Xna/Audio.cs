// Stand-in for XNA 3.1 (Microsoft.Xna.Framework.Audio): XACT engine, banks, categories and cues
// that make no sound. The engine and sound bank files are placeholder text files listing their
// category and cue names, one a line ('#' starts a comment line).
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Xna.Framework.Audio
{
    public enum AudioStopOptions
    {
        AsAuthored,
        Immediate,
    }

    static class AudioFile
    {
        /// <summary>The names listed in a placeholder file; a relative path is taken from the app folder.</summary>
        internal static List<string> ReadNames(string path)
        {
            string fullPath = Path.Combine(AppContext.BaseDirectory, path);
            if (!File.Exists(fullPath))
            {
                throw new FileNotFoundException("Audio file not found: " + fullPath, fullPath);
            }
            List<string> names = new List<string>();
            foreach (string line in File.ReadAllLines(fullPath))
            {
                string name = line.Trim();
                if (name.Length > 0 && !name.StartsWith("#", StringComparison.Ordinal))
                {
                    names.Add(name);
                }
            }
            return names;
        }
    }

    public class AudioEngine
    {
        readonly Dictionary<string, AudioCategory> categories = new Dictionary<string, AudioCategory>();

        public AudioEngine(string settingsFile)
        {
            foreach (string name in AudioFile.ReadNames(settingsFile))
            {
                categories[name] = new AudioCategory();
            }
        }

        public AudioCategory GetCategory(string name)
        {
            AudioCategory category;
            if (!categories.TryGetValue(name, out category))
            {
                throw new InvalidOperationException("The audio engine has no category named " + name + ".");
            }
            return category;
        }

        public void Update()
        {
        }
    }

    public class AudioCategory
    {
        internal AudioCategory()
        {
            Volume = 1f;
        }

        /// <summary>The volume last set, 1 to start with.</summary>
        public float Volume { get; private set; }

        public void SetVolume(float volume)
        {
            Volume = volume;
        }
    }

    public class WaveBank
    {
        public WaveBank(AudioEngine audioEngine, string nonStreamingWaveBankFilename)
        {
            AudioFile.ReadNames(nonStreamingWaveBankFilename);
        }
    }

    public class SoundBank
    {
        readonly HashSet<string> cueNames;

        public SoundBank(AudioEngine audioEngine, string filename)
        {
            cueNames = new HashSet<string>(AudioFile.ReadNames(filename));
        }

        /// <summary>A new cue for the name; a name the bank lacks throws ArgumentException.</summary>
        public Cue GetCue(string name)
        {
            if (!cueNames.Contains(name))
            {
                throw new ArgumentException("The sound bank has no cue named " + name + ".", "name");
            }
            return new Cue(name);
        }
    }

    public class Cue
    {
        /// <summary>The name of every cue played, in order, for tests.</summary>
        public static readonly List<string> Played = new List<string>();

        internal Cue(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public bool IsPlaying { get; private set; }

        public bool IsPaused { get; private set; }

        public bool IsStopped { get; private set; }

        public void Play()
        {
            IsPlaying = true;
            IsPaused = false;
            IsStopped = false;
            Played.Add(Name);
        }

        public void Pause()
        {
            if (IsPlaying)
            {
                IsPaused = true;
            }
        }

        public void Resume()
        {
            IsPaused = false;
        }

        public void Stop(AudioStopOptions options)
        {
            IsPlaying = false;
            IsPaused = false;
            IsStopped = true;
        }
    }
}
