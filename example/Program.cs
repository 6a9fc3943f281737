// The start: dotnet run --project example -- [--fake-network] [--skip-turn-tools] [--role Observater|Explorater]
// then one command a line on standard input; see README.md.
using System;
using System.Linq;

int roleAt = Array.IndexOf(args, "--role");
Game game = new(args.Contains("--fake-network"), args.Contains("--skip-turn-tools"),
    roleAt < 0 ? null : Enum.Parse<PlayerRole>(args[roleAt + 1], true));
Console.Write(game.Run(""));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
    Console.Write(game.Run(line));
