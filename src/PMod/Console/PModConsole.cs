using System;
using UnityEngine;
using PMod.Console;
using PMod.Console.Commands;
using PMod.Gameplay;
using PMod.Simulation;
using PMod.Stats;
using PMod.UI;
using PMod.Save;
using PMod.Overworld;
using PMod.SaveState;

namespace PMod.Console
{
    /// <summary>
    /// Singleton console drawn with IMGUI. Whether its GameObject is active is the open or closed
    /// state, because Unity only calls OnGUI on active objects.
    /// </summary>
    public class PModConsole : SingletonMonoBehaviour<PModConsole>
    {
        // Keys.
        private static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
        /// <summary>
        /// Inside OnGUI this key can only close the console, since OnGUI never runs while it is
        /// closed. Opening goes through ToggleActive.
        /// </summary>
        public const KeyCode TOGGLE_CONSOLE_KEY = KeyCode.BackQuote;
        /// <summary>
        /// The font keys act only with Ctrl held. Plain = and - fall through to the prompt as
        /// ordinary text.
        /// </summary>
        public const KeyCode INCREASE_FONT_SIZE_KEY = KeyCode.Equals;
        public const KeyCode DECREASE_FONT_SIZE_KEY = KeyCode.Minus;
        private const KeyCode SUBMIT_COMMAND_KEY = KeyCode.Return;

        // Constants.
        private const int V_SCROLL_SPEED = 8;
        /// <summary>
        /// Subtracted from the output view width so wrapped text does not run under the vertical
        /// scrollbar.
        /// </summary>
        private const int V_SCROLLBAR_WIDTH = 20;
        private const string BACKGROUND_CONTROL_NAME = "background";
        /// <summary>
        /// These names must match the SetNextControlName calls in OnGUI. Focus on any other control
        /// closes the console.
        /// </summary>
        private const string PROMPT_CONTROL_NAME = "prompt";
        private const string OUTPUT_CONTROL_NAME = "output";
        private const int TOP_LAYER_DEPTH = -1;
        /// <summary>
        /// Each Ctrl+= or Ctrl+- changes the size by this many points. ConsoleSave holds the
        /// resulting size.
        /// </summary>
        private const int FONT_SIZE_DELTA = 3;

        // Editable console properties.
        private int fontSize = 25;

        // The console's position and dimensions. 
        // Currently not editable but parameterized sufficiently that it would not be difficult to add console move/resize functionality.
        private Vector2 consolePos = new Vector2(50, 50);
        private int consoleWidthPx = 600;
        private int consoleHeightPx = 500;
        private int promptHeightPx = 30;
        private int promptPaddingPx = 5;
        /// <summary>
        /// Fixed height of the scrollable output content. AlignScrollToLastOutput drops leading
        /// lines until the text is shorter than this.
        /// </summary>
        private int outputViewHeight = 2000;
        private Rect backgroundRect;
        private Rect promptRect;
        private Rect outputViewRect;
        private Rect outputDisplayRect;

        // Colors and textures for console rects.
        private Color backgroundColor = new Color(.8f, .8f, .8f, 1f);
        private Color terminalColor = new Color(.5f, .5f, .5f, 1f);
        private Color outputColor = new Color(.3f, .3f, .3f, 1f);
        private Texture2D backgroundTexture;
        private Texture2D promptTexture;
        private Texture2D outputTexture;

        // Scroll position of the output rect.
        private Vector2 scrollPos;

        // Output for commands.
        private ConsoleOutput output = new ConsoleOutput();

        // Object invoking commands.
        private CommandRunner runner = new CommandRunner(null);

        // Command history for traversing previous commands by pressing up/down.
        private CommandHistory commandHistory = new CommandHistory();

        // Used for setting focus to the prompt only when the console is first opened.
        private bool justActive = false;

        // Prompt area text string.
        private string promptStr = "";

        // Whether the cursor should be moved to the end of the prompt text in the next frame.
        // Used when expanding macros or traversing the command history for editing purposes.
        private bool moveCursorToEnd = false;

        private static ConsoleSave consoleSave = SingletonMonoBehaviour<ConsoleSave>.Instance;

        /// <summary>
        /// Rects and textures are built first, then the saved font size is read. The object is
        /// deactivated so the console starts closed.
        /// </summary>
        private void Awake()
        {
            UpdatePositionRects();
            fontSize = consoleSave.GetFontSize();
            gameObject.SetActive(false);
        }

        /// <summary>
        /// All rects derive from the position and size fields, so this must run again after any of
        /// them changes. It also rebuilds the textures.
        /// </summary>
        private void UpdatePositionRects()
        {
            // Set all the scene rects.
            backgroundRect = new Rect(consolePos.x, consolePos.y, consoleWidthPx, consoleHeightPx);
            // With the defaults: prompt (55, 515, 590, 30), output display (55, 55, 590, 455),
            // output view (55, 55, 570, 2000).
            promptRect = new Rect(consolePos.x + promptPaddingPx, consolePos.y + consoleHeightPx - (promptPaddingPx + promptHeightPx), consoleWidthPx - promptPaddingPx * 2, promptHeightPx);
            outputDisplayRect = new Rect(consolePos.x + promptPaddingPx, consolePos.y + promptPaddingPx, consoleWidthPx - promptPaddingPx * 2, consoleHeightPx - promptHeightPx - promptPaddingPx * 3);
            outputViewRect = new Rect(outputDisplayRect.x, outputDisplayRect.y, outputDisplayRect.width - V_SCROLLBAR_WIDTH, outputViewHeight);
            // Textures are sized from promptRect and outputViewRect, so they are created only
            // after the rects are set.
            CreateRectTextures();
        }

        private void CreateRectTextures()
        {
            backgroundTexture = UnityGUI.CreateSolidTexture(backgroundColor, consoleWidthPx, consoleHeightPx, Color.black);
            promptTexture = UnityGUI.CreateSolidTexture(terminalColor, (int)promptRect.width, (int)promptRect.height);
            outputTexture = UnityGUI.CreateSolidTexture(outputColor, (int)outputViewRect.width, (int)outputViewRect.height, Color.black);
        }

        /// <summary>
        /// Unity calls this once per GUI event, possibly several times a frame. Key handling runs
        /// only on KeyDown and before the controls are drawn.
        /// </summary>
        public void OnGUI()
        {
            // Layer this on top of any ingame stuff.
            GUI.depth = TOP_LAYER_DEPTH;

            var e = Event.current;

            // Scroll wheel in console.
            if (e.type == EventType.ScrollWheel)
            {
                // A wheel delta of 3 moves the output by 24 pixels. A positive delta scrolls down.
                scrollPos.y += e.delta.y * V_SCROLL_SPEED;
            }

            // On pressing a keydown.
            if (e.type == EventType.KeyDown)
            {
                switch (e.keyCode)
                {
                    // Toggle on and off with the specific key.
                    case (TOGGLE_CONSOLE_KEY):
                        gameObject.SetActive(false);
                        // Returning skips drawing for this event, since the console has just been
                        // deactivated.
                        return;
                    // Enter.
                    case (SUBMIT_COMMAND_KEY):
                        ExecutePromptCommand();
                        // Aligned after execution so the lines just written are counted when
                        // measuring.
                        AlignScrollToLastOutput();
                        break;
                    // Increase font (for scalability).
                    case (INCREASE_FONT_SIZE_KEY):
                        if (e.control)
                        {
                            // ChangeFontSize returns the new size, so the local copy follows
                            // whatever the save stores.
                            fontSize = consoleSave.ChangeFontSize(FONT_SIZE_DELTA);
                        }
                        break;
                    // Decrease font (for scalability).
                    case (DECREASE_FONT_SIZE_KEY):
                        if (e.control)
                        {
                            fontSize = consoleSave.ChangeFontSize(-FONT_SIZE_DELTA);
                        }
                        break;
                }

                // Deal with command history traversal.
                // Move the history cursor up/down.
                if (e.keyCode == KeyCode.UpArrow || e.keyCode == KeyCode.DownArrow)
                {
                    // If the cursor has not yet been initialized, initialize and create a temporary node at the bottom of the history.
                    if (!commandHistory.IsCursorInitialized())
                    {
                        commandHistory.InitCursor();
                        // The temporary entry keeps the unsubmitted prompt text, so moving back
                        // down past the newest command restores it.
                        commandHistory.SetTempBottomEntry(promptStr);
                    }
                    // See where this moves the cursor.
                    int delta = e.keyCode == KeyCode.UpArrow ? 1 : -1;
                    // Up moves the history cursor by +1 and Down by -1.
                    promptStr = commandHistory.MoveCursor(delta);
                    // Without this the caret would stay at its old index inside the replaced text.
                    moveCursorToEnd = true;
                }
                // Any other key releases the history cursor.
                else
                {
                    // Every other key, Enter and hotkeys included, ends traversal. The next Up
                    // starts again from the current prompt.
                    commandHistory.EndCursor();
                }

                // Handle custom hotkeys.
                foreach (var key in MacroCommand.VALID_HOTKEYS)
                {
                    if (e.keyCode == key)
                    {
                        var macro = consoleSave.GetActiveMacro(key);
                        if (macro != null)
                        {
                            // A key only runs a macro if one is bound to it. Returning skips
                            // drawing for this event.
                            ExecuteString(macro);
                            return;
                        }
                    }
                }
            }

            GUI.Box(backgroundRect, "", GetBackgroundStyle());

            GUI.SetNextControlName(PROMPT_CONTROL_NAME);
            // TextField returns the edited text, which must be stored back on every event or
            // typing is lost.
            promptStr = GUI.TextField(promptRect, promptStr, GetPromptStyle());

            if (moveCursorToEnd)
            {
                // Runs after the TextField is drawn, so the editor of the focused control already
                // holds the new text.
                TextEditor te = (TextEditor)GUIUtility.GetStateObject(typeof(TextEditor), GUIUtility.keyboardControl);
                te.MoveTextEnd();
                moveCursorToEnd = false;
            }

            // Scroll view for output box.
            scrollPos = GUI.BeginScrollView(outputDisplayRect, scrollPos, outputViewRect, GUIStyle.none, new GUIStyle(GUI.skin.verticalScrollbar));
            GUI.SetNextControlName(OUTPUT_CONTROL_NAME);
            // The returned text is ignored, so anything typed into the output pane never reaches
            // ConsoleOutput.
            GUI.TextArea(outputViewRect, output.GetString(), GetOutputStyle());
            GUI.EndScrollView();

            // If the console was just toggled on, align scroll to the bottom and focus on the prompt.
            if (justActive)
            {
                // Runs on the first pass after opening, before the focus check below, so the
                // console does not close itself on the frame it opens.
                GUI.FocusControl(PROMPT_CONTROL_NAME);
                AlignScrollToLastOutput();
                justActive = false;
            }

            // If the user clicks on a non-console GUI control (the control would just be "")
            // close the console.
            var focusedControl = GUI.GetNameOfFocusedControl();
            // A click on any other control, or on none, leaves the focused name as "" and closes
            // the console.
            if (focusedControl != PROMPT_CONTROL_NAME && focusedControl != OUTPUT_CONTROL_NAME)
            {
                gameObject.SetActive(false);
            }
        }

        private void ExecutePromptCommand()
        {
            // An empty prompt neither enters history nor runs. Whitespace-only text is not empty
            // here.
            if (promptStr == "")
            {
                return;
            }
            // Pushed before running, so a command that fails can still be recalled.
            commandHistory.PushCommand(promptStr);
            ExecuteString(promptStr);
            promptStr = "";
        }

        /// <summary>
        /// Shared entry point for typed commands and hotkey macros.
        /// </summary>
        public void ExecuteString(string str)
        {
            // Force physics coupdate to update macro state if any command deals with it.
            gameplay.ForceDq();

            runner.ExecuteString(str, output);
        }

        /// <summary>
        /// Keeps the output under outputViewHeight, then scrolls to the bottom of the measured
        /// text.
        /// </summary>
        private void AlignScrollToLastOutput()
        {
            // Anything below the visible output rect would be clipped, so
            // here we'll trim text from the beginning of the output to
            // make the last command visible without scrolling past it.
            float outputHeight;
            while (true)
            {
                // Trailing newlines are removed before measuring so blank final lines do not push
                // the scroll past the last command.
                var trimmedOutput = output.GetString().TrimEnd(new char[] { '\n' });
                outputHeight = GetOutputStyle().CalcHeight(new GUIContent(trimmedOutput), outputViewRect.width);
                if (outputHeight < outputViewHeight)
                {
                    break;
                }
                // Drops one leading line per pass and measures again until the text fits.
                output.TrimLeadingLines(1);
            }
            // For example, 800 px of text in the 455 px display gives a scroll of 345. Text
            // shorter than the display gives 0.
            float maxScrollY = Math.Max(outputHeight - outputDisplayRect.height, 0);
            scrollPos.y = maxScrollY;
        }

        private GUIStyle GetBackgroundStyle()
        {
            var style = new GUIStyle(GUI.skin.box);
            style.normal.background = backgroundTexture;
            return style;
        }

        /// <summary>
        /// Styles are built on every call so a font size change shows on the next event.
        /// </summary>
        private GUIStyle GetPromptStyle()
        {
            var style = new GUIStyle(GUI.skin.box);
            style.fontSize = fontSize;
            style.normal.background = promptTexture;
            style.alignment = TextAnchor.MiddleLeft;
            return style;
        }

        private GUIStyle GetOutputStyle()
        {
            var style = new GUIStyle(GUI.skin.box);
            style.fontSize = fontSize;
            style.normal.background = outputTexture;
            style.alignment = TextAnchor.UpperLeft;
            // Word wrap makes CalcHeight with the view width return the wrapped height that is
            // actually drawn.
            style.wordWrap = true;
            return style;
        }

        /// <summary>
        /// Setting justActive makes the next OnGUI pass focus the prompt and scroll to the last
        /// output.
        /// </summary>
        public void ToggleActive()
        {
            gameObject.SetActive(!gameObject.activeSelf);
            if (gameObject.activeSelf)
            {
                justActive = true;

                // Force physics coupdate to update macro state if any command deals with it.
                gameplay.ForceDq();
            }
        }

        public bool IsActive()
        {
            return gameObject.activeSelf;
        }
    }
}
