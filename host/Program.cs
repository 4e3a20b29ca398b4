// The start: does the Unity player's part for the game, headless (see README).
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null;
        int frames = 3000;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--frames") frames = int.Parse(args[++i]);
        }
        using (var game = new GameHost(data ?? System.IO.Path.Combine(Environment.CurrentDirectory, "data")))
        {
            game.Start();
            bool loaded = game.RunUntilLoaded(frames);
            Console.WriteLine(loaded ? "Host: the farm is loaded." : "Host: the farm did not load in " + frames + " frames (phase " + LazyMonoBehaviour.initPhase + ").");
            game.RunFrames(30);
            game.Quit();
            Console.WriteLine("Host: saved in " + game.dataPath);
            return loaded ? 0 : 1;
        }
    }
}
