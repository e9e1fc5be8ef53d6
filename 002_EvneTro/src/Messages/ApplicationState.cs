namespace EvneTro.Messages
{
    /// <summary>
    /// The application state to track
    /// </summary>
    public enum ApplicationState
    {
        /// <summary>
        /// Foreground is 0, so a default-initialized ApplicationState reads as Foreground.
        /// </summary>
        Foreground,
        Background,
        FromBackgroundToForeground = Foreground
    }
}
