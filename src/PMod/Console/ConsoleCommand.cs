/*
 * Contract for a named console command that has help text and runs against an output and an
 * argument string.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using TMPro;

namespace PMod.Console
{
    interface ConsoleCommand
    {
        string GetName();
        string GetHelp();
        void Run(ConsoleOutput output, string argument);
    }
}
