namespace Ralnotro.Lannemex.Punchline.UI
{
    /// <summary>
    /// Holds the entry point for start-up initialization.
    /// </summary>
    public static class Init
    {
        /// <summary>
        /// Nothing is done here; calling it has no effect.
        /// </summary>
        public static void Initializate()
        {
        }
    }
}
