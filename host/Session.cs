// The console host: does Unity's part for the game. Each player runs in its own load context, so the
// game's statics are its own; the servers (stubs/Servers) are loaded once and shared.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

public class Session
{
    public const float FrameTime = 0.02f;

    private readonly List<Func<string, bool>> _players = new List<Func<string, bool>>();
    private readonly List<PlayerContext> _contexts = new List<PlayerContext>();
    private readonly TextWriter _output;

    public bool Quit { get; private set; }

    public Session(int players, TextWriter output)
    {
        _output = output;
        Servers.FragBackend.Reset();
        Servers.PhotonRelay.Reset();
        Servers.ChatServer.Reset();
        for (int number = 1; number <= players; number++)
        {
            PlayerContext context = new PlayerContext();
            _contexts.Add(context);
            Type player = context.LoadFromAssemblyPath(typeof(Session).Assembly.Location).GetType("Player");
            _players.Add((Func<string, bool>)player.GetMethod("Start").Invoke(null, new object[] { number, output }));
        }
    }

    /// <summary>Runs one typed line; "N:" before a command sends it to player N.</summary>
    public void Run(string line)
    {
        line = line.Trim();
        int player = 1;
        int colon = line.IndexOf(':');
        if (colon > 0 && int.TryParse(line.Substring(0, colon), out int number))
        {
            player = number;
            line = line.Substring(colon + 1).Trim();
        }
        string[] words = line.Split(' ', 3);
        if (words[0] == "wait")
        {
            int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime);
            for (int i = 0; i < frames && !Quit; i++)
            {
                foreach (Func<string, bool> each in _players)
                {
                    Quit |= each("frame");
                }
            }
        }
        else if (words[0] == "chat")
        {
            Servers.ChatServer.PostAsUser(words[1], words[2]);
        }
        else if (line.Length > 0 && player >= 1 && player <= _players.Count)
        {
            Quit |= _players[player - 1](line);
        }
        else if (line.Length > 0)
        {
            _output.WriteLine("no player " + player);
        }
    }

    /// <summary>Loads an assembly into player N's context, so that its code sees that player's statics.</summary>
    public Assembly LoadIntoPlayer(int player, string path)
    {
        return _contexts[player - 1].LoadFromAssemblyPath(path);
    }

    public static void Main(string[] args)
    {
        int players = args.Length == 2 && args[0] == "--players" ? int.Parse(args[1]) : 1;
        Session session = new Session(players, Console.Out);
        string line;
        while (!session.Quit && (line = Console.ReadLine()) != null)
        {
            session.Run(line);
        }
    }

    /// <summary>Loads the game, the engine and plug-in stand-ins afresh; the servers come from the shared context.</summary>
    private class PlayerContext : AssemblyLoadContext
    {
        protected override Assembly Load(AssemblyName name)
        {
            string path = Path.Combine(AppContext.BaseDirectory, name.Name + ".dll");
            return name.Name != "Servers" && File.Exists(path) ? LoadFromAssemblyPath(path) : null;
        }
    }
}
