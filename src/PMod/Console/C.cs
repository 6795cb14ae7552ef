namespace PMod.Console
{
    /// <summary>
    /// Formatting shared by the console commands.
    /// </summary>
    static class C
    {
        /// <summary>
        /// Highlighted text: a command, key or value named in a message.
        /// </summary>
        public static string Hi(string text)
        {
            return PModStrings.AddColor(Colors.LIGHT_GREEN, text);
        }

        /// <summary>
        /// Practice commands end the run's validity outside the Endless categories.
        /// </summary>
        public static void EndlessModeWarning(ConsoleOutput output)
        {
            output.WriteLine($"Warning: outside an {Hi("Endless")} category, this disqualifies the current run.");
        }
    }
}
