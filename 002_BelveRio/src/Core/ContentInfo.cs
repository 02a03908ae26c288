namespace BelveRio.Core
{
    /// <summary>
    /// An asset loaded through the game's content manager, kept with its path so it can be released.
    /// </summary>
    public class ContentInfo<T>
    {
        public ContentInfo(string path)
        {
            AssetPath = path;
            Asset = Global3dGame.Game.Content.Load<T>(path);
        }

        public string AssetPath { get; private set; }

        public T Asset { get; private set; }

        /// <summary>
        /// Unloads the asset from the content manager; the next load of its path reads it anew.
        /// </summary>
        public void Release()
        {
            Global3dGame.Game.Content.UnloadAsset(AssetPath);
        }
    }
}
