/*
 * A static registry of the game's levels, keyed by LevelName with case ignored; LevelNames keeps
 * them in the order added, and CurrentLevelName selects the active one.
 */
using System;
using System.Collections.Generic;
using BelveRio.ContentTypes;

namespace TestGame.Logic
{
    public class HappyGlobals
    {
        public static List<string> LevelNames = new List<string>();

        public static string CurrentLevelName { get; set; }

        public static GameLevel CurrentLevel
        {
            get
            {
                return Levels[CurrentLevelName];
            }
        }

        public static string FirstLevel { get; set; }

        public static Dictionary<string, GameLevel> Levels { get; set; }

        /// <summary>
        /// A duplicate name throws from Dictionary.Add before LevelNames is updated.
        /// </summary>
        public static void AddLevel(GameLevel l)
        {
            if (Levels == null)
            {
                Levels = new Dictionary<string, GameLevel>(StringComparer.InvariantCultureIgnoreCase);
            }

            Levels.Add(l.LevelName, l);
            LevelNames.Add(l.LevelName);
        }
    }
}
