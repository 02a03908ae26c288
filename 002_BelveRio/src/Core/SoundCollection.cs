using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace BelveRio.Core
{
    /// <summary>
    /// The game's XACT sounds: an audio engine with one wave bank and one sound bank, playing cues
    /// by name. The paths are relative to the game's folder.
    /// </summary>
    public class SoundCollection : IDisposable
    {
        private readonly string settingsPath;
        private readonly string waveBankPath;
        private readonly string soundBankPath;
        private readonly List<string> cueNames;
        private readonly List<Cue> playing = new List<Cue>();
        private AudioEngine engine;
        private WaveBank waveBank;
        private SoundBank soundBank;

        public SoundCollection(string settingsPath, string waveBankPath, string soundBankPath, List<string> cues)
        {
            this.settingsPath = settingsPath;
            this.waveBankPath = waveBankPath;
            this.soundBankPath = soundBankPath;
            this.cueNames = cues;
        }

        public bool hasInitialized { get; private set; }

        /// <summary>
        /// Opens the banks; a cue named in the list that the sound bank lacks fails here.
        /// </summary>
        public void Initialize()
        {
            engine = new AudioEngine(settingsPath);
            waveBank = new WaveBank(engine, waveBankPath);
            soundBank = new SoundBank(engine, soundBankPath);
            foreach (string name in cueNames)
            {
                soundBank.GetCue(name).Dispose();
            }
            hasInitialized = true;
        }

        public void PlaySound(string cueName)
        {
            Cue cue = soundBank.GetCue(cueName);
            cue.Play();
            playing.Add(cue);
        }

        public void Update(GameTime gameTime)
        {
            engine.Update();
            playing.RemoveAll(cue => cue.IsStopped);
        }

        /// <summary>
        /// Pauses every cue that is playing, until RestoreTemporaryPause.
        /// </summary>
        public void TemporaryPauseEverything()
        {
            playing.FindAll(cue => cue.IsPlaying && !cue.IsPaused).ForEach(cue => cue.Pause());
        }

        public void RestoreTemporaryPause()
        {
            playing.FindAll(cue => cue.IsPaused).ForEach(cue => cue.Resume());
        }

        public void Dispose()
        {
            hasInitialized = false;
            soundBank.Dispose();
            waveBank.Dispose();
            engine.Dispose();
        }
    }
}
