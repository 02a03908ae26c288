namespace BelveRio.Core.GameComponents
{
    /// <summary>
    /// A screen that loads itself on another thread while a loading page shows its progress.
    /// </summary>
    public interface IAsynchLoadableGameScreen
    {
        string CurrentMessage { get; set; }

        /// <summary>
        /// Progress from 0 to 100.
        /// </summary>
        float CurrentValue { get; set; }

        string ErrorMessage { get; set; }

        bool IsFailure { get; set; }

        bool IsLoading { get; set; }

        bool IsReady { get; set; }

        void Load();
    }
}
