/*
 * Owns the XACT audio engine, wave bank and sound bank, and hands out their cues through static
 * methods. The game sets it up before anything touches WorldRules, whose static fields fetch cues.
 * As a game component it updates the engine every frame, which frees the sources of finished
 * sounds, and applies the music and sound volumes that the options screen sets to their
 * categories.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace MahjongMoves
{
    public class AudioManager : GameComponent
    {
        #region Fields

        static AudioManager audioManager = null;

        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;

        AudioCategory musicCategory;
        AudioCategory soundCategory;

        #endregion

        #region Initialization

        private AudioManager(Game game, string settingsFile, string waveBankFile, string soundBankFile)
            : base(game)
        {
            audioEngine = new AudioEngine(settingsFile);
            waveBank = new WaveBank(audioEngine, waveBankFile);
            soundBank = new SoundBank(audioEngine, soundBankFile);

            musicCategory = audioEngine.GetCategory("Music");
            soundCategory = audioEngine.GetCategory("Default");
        }

        /// <summary>
        /// Loads the banks (paths relative to the game's folder) and adds the manager to the game's
        /// components.
        /// </summary>
        public static void Initialize(Game game, string settingsFile, string waveBankFile, string soundBankFile)
        {
            audioManager = new AudioManager(game, settingsFile, waveBankFile, soundBankFile);
            game.Components.Add(audioManager);
        }

        #endregion

        #region Cues

        /// <summary>
        /// A new cue of that name, ready to play.
        /// </summary>
        public static Cue GetCue(string cueName)
        {
            return audioManager.soundBank.GetCue(cueName);
        }

        /// <summary>
        /// Plays a cue of that name once.
        /// </summary>
        public static void PlayCue(string cueName)
        {
            audioManager.soundBank.PlayCue(cueName);
        }

        #endregion

        #region Update and Dispose

        public override void Update(GameTime gameTime)
        {
            musicCategory.SetVolume(WorldRules.musicVolume);
            soundCategory.SetVolume(WorldRules.sfxVolume);
            audioEngine.Update();

            base.Update(gameTime);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                soundBank.Dispose();
                waveBank.Dispose();
                audioEngine.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
