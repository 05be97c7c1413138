// Starts the game the way a player does and reads typed commands, one a line (see README.md).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        GameHost.Boot();
        string line;
        while (!UnityEngine.EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!GameHost.Command(line))
                break;
        }
        GameHost.Command("quit"); // the end of the input quits too
        return 0;
    }
}
