using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>Runs the example program in its own process with a command script and returns what it prints.</summary>
public static class Game
{
    public static string Run(string script)
    {
        var start = new ProcessStartInfo("dotnet", Path.Combine(System.AppContext.BaseDirectory, "Example.dll"))
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
        };
        // The game formats numbers in the machine's culture; the tests read them with a decimal point.
        start.Environment["DOTNET_SYSTEM_GLOBALIZATION_INVARIANT"] = "1";
        using var process = Process.Start(start);
        process.StandardInput.Write(script.Replace("\n    ", "\n").Trim() + "\n");
        process.StandardInput.Close();
        var output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
        process.WaitForExit();
        Assert.True(process.ExitCode == 0, output);
        return output;
    }

    /// <summary>The lines printed by the n-th `show` of the script (0-based).</summary>
    public static string[] Show(string output, int n) =>
        output.Split("> show").Skip(n + 1).First().Split("\n> ")[0].Split('\n');

    /// <summary>The line of `show` that names the object.</summary>
    public static string Line(string[] show, string objectName) =>
        show.FirstOrDefault(l => l.TrimStart().StartsWith(objectName + " ")) ?? "";

    /// <summary>The numbers in the first "(...)" after the marker: by default the world position of a show line
    /// "Name (x, y, z) | ..." or an answer "= (x, y, z)"; after "velocity=" the velocity.</summary>
    public static float[] Pos(string line, string marker = " ")
    {
        var start = line.IndexOf(marker + "(") + marker.Length + 1;
        return line.Substring(start, line.IndexOf(')', start) - start).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>The lines under the named one, indented deeper: an object's subtree, or the sounds under "sounds:".</summary>
    public static string[] Under(string[] show, string name)
    {
        var start = System.Array.FindIndex(show, l => (l.TrimStart() + " ").StartsWith(name + " "));
        int Indent(string l) => l.Length - l.TrimStart().Length;
        return show.Skip(start + 1).TakeWhile(l => Indent(l) > Indent(show[start])).ToArray();
    }

    /// <summary>The "= value" lines that the script's calls printed, in order.</summary>
    public static string[] Answers(string output) => output.Split('\n').Where(l => l.StartsWith("= ")).Select(l => l.Trim()).ToArray();
}
