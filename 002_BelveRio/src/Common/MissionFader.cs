/*
 * Times a screen fade-out and the fade back in through the shared ScreenManager. Update adds up
 * elapsed seconds until delayToFadeOut is passed, then asks for a fade-out once and stops
 * counting. FadeOutAndIn hooks FadeBack onto the manager's FadeEnded event. When the fade-out
 * finishes, FadeOutInMiddle runs once and a fade-in starts with the same fadeAmount and Color.
 * Reset and FadeOutAndIn both start the countdown again.
 */
using System;
using Microsoft.Xna.Framework;
using BelveRio.Core;

namespace BelveRio.Common
{
    public class MissionFader
    {
        /// <summary>
        /// Clears only the countdown and flags; delayToFadeOut keeps whatever value FadeOutAndIn
        /// last set.
        /// </summary>
        public void Reset()
        {
            currMissionCompleteTime = 0;
            Enabled = false;
            isFading = false;
        }
        public double delayToFadeOut = 3;
        double currMissionCompleteTime = 0;

        public bool Enabled = false;
        bool isFading = false;

        public float fadeAmount = 0.008f;
        const float defaultFadeTime = 3.2f;
        public Color Color = Color.Black;

        public event EventHandler FadeOutInMiddle;
        /// <summary>
        /// With time 4, the fade-out starts once Update calls have added up to more than 2 seconds.
        /// </summary>
        public void FadeOutAndIn(double time)
        {
            // Half the time passes before the fade-out, which Update starts; the other half
            // belongs to the fade back in.
            delayToFadeOut = time / 2;
            currMissionCompleteTime = 0;
            isFading = false;
            // when the fade out ends we fade back in
            ClearFadeEndedEvent();
            Global3dGame.ScreenManager.FadeEnded += FadeBack;
        }

        private void FadeBack(object s, EventArgs e)
        {
            if(FadeOutInMiddle != null)
                FadeOutInMiddle(null, EventArgs.Empty);

            // Handlers are dropped after one call, so callers must subscribe again for each fade
            // cycle.
            FadeOutInMiddle = null;
            ClearFadeEndedEvent();
            Global3dGame.ScreenManager.SetFade(Core.GameComponents.ScreenManager.Fade.FadeIn, fadeAmount, Color);
        }

        public void ClearFadeEndedEvent()
        {
            Global3dGame.ScreenManager.ClearFadeEndedEvent();
        }

        public event EventHandler FadeEnded
        {
            add
            {
                Global3dGame.ScreenManager.FadeEnded += value;
            }
            remove
            {
                Global3dGame.ScreenManager.FadeEnded -= value;
            }
        }

        public void Update(GameTime gameTime)
        {
            // isFading stays true after the fade-in too, so Update does nothing until Reset or
            // FadeOutAndIn is called.
            if (isFading) return;
            currMissionCompleteTime += gameTime.ElapsedGameTime.TotalSeconds;

            if (currMissionCompleteTime > delayToFadeOut)
            {
                isFading = true;
                Global3dGame.ScreenManager.SetFade(Core.GameComponents.ScreenManager.Fade.FadeOut, fadeAmount, Color);
            }
        }
    }


    public delegate void TimerAction();
}
