namespace Gartetix.GartetixX.Message
{
    /// <summary>
    /// Progress of a long operation: callers step it and hide it when done. It counts the steps;
    /// it shows no window, so it never waits for a user.
    /// </summary>
    public static class MessageProgress
    {
        /// <summary>
        /// Steps done since the progress was last hidden.
        /// </summary>
        public static int Position { get; private set; }

        public static void Step()
        {
            Position++;
        }

        public static void Hide()
        {
            Position = 0;
        }
    }
}
