using System.Collections.Generic;

namespace PMod.Console
{
    /// <summary>
    /// The commands entered, newest last, with a cursor for walking back through them. While the
    /// cursor is set, the bottom entry holds the prompt text that was not submitted.
    /// </summary>
    class CommandHistory
    {
        private readonly List<string> commands = new List<string>();
        private int? cursor;
        private string tempBottom = "";

        public void PushCommand(string command)
        {
            commands.Add(command);
        }

        public bool IsCursorInitialized()
        {
            return cursor.HasValue;
        }

        public void InitCursor()
        {
            cursor = 0;
        }

        public void SetTempBottomEntry(string text)
        {
            tempBottom = text;
        }

        /// <summary>
        /// Moves the cursor up (positive) or down (negative) within the history and returns the
        /// entry there: 0 is the unsubmitted bottom entry, 1 the newest command.
        /// </summary>
        public string MoveCursor(int delta)
        {
            cursor = System.Math.Max(0, System.Math.Min(commands.Count, (cursor ?? 0) + delta));
            return cursor == 0 ? tempBottom : commands[commands.Count - cursor.Value];
        }

        public void EndCursor()
        {
            cursor = null;
            tempBottom = "";
        }
    }
}
