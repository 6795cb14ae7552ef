/*
 * Turns a typed line into a call on one command. The line is split at its first space into a
 * lowercased name and the remaining text as argument. The name "help" prints every command's help
 * text, and any other name is looked up among the commands, which are sorted by name. A name with
 * no match is written as an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PMod.Console
{
    /// <summary>
    /// Runs console command lines: "name argument". With no list given, the commands are every
    /// ConsoleCommand of the mod.
    /// </summary>
    class CommandRunner
    {
        private readonly List<ConsoleCommand> commands;

        public CommandRunner(IEnumerable<ConsoleCommand> commands)
        {
            // The reflection search keeps only concrete classes that have a parameterless
            // constructor, since each one is built with Activator.CreateInstance.
            this.commands = (commands ?? typeof(ConsoleCommand).Assembly.GetTypes()
                .Where(t => typeof(ConsoleCommand).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && t.GetConstructor(Type.EmptyTypes) != null)
                .Select(t => (ConsoleCommand)Activator.CreateInstance(t)))
                .OrderBy(c => c.GetName())
                .ToList();
        }

        public void ExecuteString(string str, ConsoleOutput output)
        {
            // A split count of 2 keeps spaces inside the argument: "macro F8 freeze" gives the
            // name "macro" and the argument "F8 freeze".
            var parts = str.Trim().Split(new[] { ' ' }, 2);
            string name = parts[0].ToLower();
            string argument = parts.Length > 1 ? parts[1].Trim() : "";
            if (name == "help")
            {
                output.WriteLine(string.Join("\n", commands.Select(c => c.GetHelp())));
                return;
            }
            var command = commands.FirstOrDefault(c => c.GetName() == name);
            if (command == null)
            {
                output.WriteError($"unknown command '{C.Hi(name)}'. Type {C.Hi("help")} for the list of commands.");
                return;
            }
            command.Run(output, argument);
        }
    }
}
