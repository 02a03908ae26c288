/*
 * Holds a level's name, its brief, play and completion scene paths, and the following level's
 * name.
 */
namespace BelveRio.ContentTypes
{
    public class GameLevel
    {
        public string LevelName { get; set; }
        public string MissionBriefScenePath { get; set; }
        public string ScenePath { get; set; }
        public string MissionCompleteScenePath { get; set; }
        public string NextLevelName { get; set; }
    }
}
