// Boots the game at Init, then reads one command a line from standard input until EOF, quit or Application.Quit.
using System;
using UnityEngine;

static class Program
{
    static void Main()
    {
        Host.RegisterScenes();
        Engine.Boot("Init");
        Engine.RunUntilIdle();
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.Write(Host.Execute(line));
        }
    }
}
