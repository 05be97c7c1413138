// Starts the game the way a player does and reads typed commands, one a line (see README.md).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Boot();
        while (!UnityEngine.EngineHost.QuitRequested)
        {
            string line = Console.ReadLine() ?? "quit"; // the end of the input quits too
            if (!GameHost.Command(line))
                break;
        }
        return 0;
    }
}
