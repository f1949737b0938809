using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game through the console host as a player would, and reads what it printed.
/// </summary>
public class Play
{
    private static readonly GameMetadata Metadata = JsonConvert.DeserializeObject<GameMetadata>(
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "GameMetaData.json")));

    private readonly StringWriter _output = new StringWriter();
    private readonly Dictionary<int, Assembly> _inside = new Dictionary<int, Assembly>();
    private int _mark;

    public Session Session { get; }

    public Play(int players, params string[] lines)
    {
        Session = new Session(players, _output);
        Do(lines);
    }

    public string Output
    {
        get { return _output.ToString(); }
    }

    /// <summary>What was printed since the last call.</summary>
    public string Since()
    {
        string output = Output;
        string since = output.Substring(_mark);
        _mark = output.Length;
        return since;
    }

    public Play Do(params string[] lines)
    {
        foreach (string line in lines)
        {
            Session.Run(line);
        }
        return this;
    }

    public string Show(int player = 1)
    {
        Since();
        Do(player + ":show");
        return Since();
    }

    /// <summary>Runs frames until the text is printed; returns what was printed meanwhile.</summary>
    public string WaitFor(string text, float seconds)
    {
        Since();
        string printed = string.Empty;
        for (float waited = 0; waited < seconds; waited += Session.FrameTime)
        {
            Do("wait " + Session.FrameTime.ToString(CultureInfo.InvariantCulture));
            printed += Since();
            if (printed.Contains(text))
            {
                return printed;
            }
        }
        throw new Exception("not printed: " + text + "\n" + Output);
    }

    /// <summary>
    /// Waits for player N's next delivery and taps at the given seconds from its sweet spot. The
    /// delivery is known by its sweet spot; pick chooses the offset from its timings.
    /// </summary>
    public void Bat(int player, string tap, Func<BowlingData, float> pick)
    {
        string printed = WaitFor(player + "> sweetValue : ", 20);
        float start = Number(printed, player + "> startTime : ");
        float sweet = Number(printed, player + "> sweetValue : ");
        BowlingData ball = Metadata.BallList.First(b => Math.Abs(b.SweetSpot - (sweet - start)) < 0.005f);
        float offset = pick(ball);
        int frames = (int)Math.Round((sweet + offset - start) / Session.FrameTime) - 1;
        Do("wait " + (frames * Session.FrameTime).ToString(CultureInfo.InvariantCulture), player + ":press " + tap);
    }

    private static float Number(string printed, string label)
    {
        MatchCollection matches = Regex.Matches(printed, Regex.Escape(label) + @"([0-9.]+)");
        return float.Parse(matches[matches.Count - 1].Groups[1].Value, CultureInfo.InvariantCulture);
    }

    /// <summary>Runs a static method of Inside in player N's context, where it sees that player's statics.</summary>
    public object Inside(int player, string method, params object[] args)
    {
        if (!_inside.ContainsKey(player))
        {
            _inside[player] = Session.LoadIntoPlayer(player, typeof(Play).Assembly.Location);
        }
        return _inside[player].GetType("Inside").GetMethod(method).Invoke(null, args);
    }
}
