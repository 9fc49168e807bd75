// The host's part: plays the Unity player for the game (see README).
using System;

static class Program
{
    static int Main(string[] args)
    {
        Console.WriteLine("The game's start is not joined yet.");
        return 0;
    }
}
