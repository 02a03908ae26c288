/*
 * Runs a callback once after a set number of seconds of game time has passed. Update adds elapsed
 * seconds only while enabled, and once the total passes TimeLimit it disables itself before
 * invoking Action. ResetTimer zeroes the count without re-enabling, so re-arming needs ResetTimer
 * and then Start.
 */
#region

using Microsoft.Xna.Framework;

#endregion

namespace BelveRio.Common
{
    public class ActionTimer
    {
        public TimerAction Action;
        public double TimeLimit;
        public bool enabled = false;

        public double CurrTime { get; protected set; }

        public void Start()
        {
            enabled = true;
        }

        public void Stop()
        {
            enabled = false;
        }

        public ActionTimer(double time, TimerAction action)
        {
            enabled = true;
            TimeLimit = time;
            Action = new TimerAction(action.Invoke);
        }

        public void ResetTimer()
        {
            CurrTime = 0;
        }

        public void Update(GameTime gameTime)
        {
            if (!enabled) return;
            CurrTime += gameTime.ElapsedGameTime.TotalSeconds;
            // Strictly greater, so with TimeLimit 0 the first update with nonzero elapsed time
            // fires the action.
            if (CurrTime > TimeLimit)
            {
                enabled = false;
                Action.Invoke();
            }
        }
    }
}
