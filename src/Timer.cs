/*
 * Counts game time up to a total number of seconds, then stops being active.
 */
using System;
using Microsoft.Xna.Framework;

namespace MahjongMoves
{
    public class Timer
    {
        #region Properties

        public bool IsActive { get; private set; }

        /// <summary>
        /// Seconds counted so far.
        /// </summary>
        public double CurrentDuration { get; private set; }

        /// <summary>
        /// Seconds to count.
        /// </summary>
        public double TotalDuration { get; private set; }

        /// <summary>
        /// From 0 when started to 1 when the total is reached.
        /// </summary>
        public float PercentComplete
        {
            get { return TotalDuration > 0 ? (float)(CurrentDuration / TotalDuration) : 1; }
        }

        #endregion

        #region Methods

        public void Start(double seconds)
        {
            TotalDuration = seconds;
            CurrentDuration = 0;
            IsActive = true;
        }

        public void Update(GameTime gameTime)
        {
            if (!IsActive)
                return;

            CurrentDuration += gameTime.ElapsedGameTime.TotalSeconds;
            if (CurrentDuration >= TotalDuration)
            {
                CurrentDuration = TotalDuration;
                IsActive = false;
            }
        }

        #endregion
    }
}
