using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace PMod.Debug
{
    /// <summary>
    /// Debug logging: DebugLog to the debug log of DebugSettings (in debug builds), Log and
    /// AppendRecord to named files beside it.
    /// </summary>
    public static class DebugUtil
    {
        private static string LogDirectory()
        {
            return Path.GetDirectoryName(Path.GetFullPath(DebugConfig.settings.debugLogPath));
        }

        /// <summary>
        /// A line in the debug log, in debug builds only.
        /// </summary>
        public static void DebugLog(string text)
        {
            if (DebugConfig.IS_DEBUG)
            {
                TempForcedDebugLog(text);
            }
        }

        /// <summary>
        /// A line in the debug log, in every build.
        /// </summary>
        public static void TempForcedDebugLog(string text)
        {
            File.AppendAllText(DebugConfig.settings.debugLogPath, $"[{DateTime.Now:HH:mm:ss}] {text}\n");
        }

        /// <summary>
        /// Text added to a log file of its own.
        /// </summary>
        public static void Log(string fileName, string text)
        {
            File.AppendAllText(Path.Combine(LogDirectory(), fileName), text);
        }

        /// <summary>
        /// One tab-separated line of values added to a log file of its own.
        /// </summary>
        public static void AppendRecord(string fileName, params object[] values)
        {
            Log(fileName, string.Join("\t", values.Select(v => v?.ToString() ?? "")) + "\n");
        }

        /// <summary>
        /// Runs the action; an exception it throws is written to the debug log instead of going up.
        /// </summary>
        public static void ExceptionLog(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                TempForcedDebugLog(e.ToString());
            }
        }

        /// <summary>
        /// The object's path in the hierarchy, such as "Canvas/Menu/Text".
        /// </summary>
        public static string QualifiedObjectName(GameObject obj)
        {
            string name = obj.name;
            for (Transform t = obj.transform.parent; t != null; t = t.parent)
            {
                name = t.name + "/" + name;
            }
            return name;
        }

        public static void LogAllGameObjectNames()
        {
            foreach (var obj in UnityEngine.Object.FindObjectsOfType<GameObject>())
            {
                TempForcedDebugLog(QualifiedObjectName(obj));
            }
        }

        public static void LogAllUiTextLocalizers()
        {
            foreach (var localizer in UnityEngine.Object.FindObjectsOfType<UITextLocalizer>())
            {
                TempForcedDebugLog($"{QualifiedObjectName(localizer.gameObject)}\t{localizer.GetTextId()}");
            }
        }
    }
}
