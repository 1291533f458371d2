using System.Diagnostics;

/// <summary>
/// Runs the program as a user does: the start with its options, typed commands piped in, one
/// answer line per command read back.
/// </summary>
public static class AppSession
{
    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>The answers to the commands, in order (the start's "ready" line left out).</summary>
    public static string[] Run(string dataDir, string[] commands, params string[] options)
    {
        var psi = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "App.dll"));
        psi.ArgumentList.Add("--data");
        psi.ArgumentList.Add(dataDir);
        foreach (string option in options) psi.ArgumentList.Add(option);
        using Process process = Process.Start(psi)!;
        process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(120_000), "the program did not end");
        string[] lines = output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
        Assert.StartsWith("ready", lines[0]);
        return lines.Skip(1).ToArray();
    }

    public static string[] Run(string[] commands, params string[] options)
    {
        string dir = NewDataDir();
        try { return Run(dir, commands, options); }
        finally { Directory.Delete(dir, true); }
    }

    public static string Log(string dataDir) => File.ReadAllText(Path.Combine(dataDir, "app.log"));
}

/// <summary>A session's commands and their answers, looked up by command.</summary>
public sealed class Session
{
    readonly List<string> m_Commands;
    public readonly string[] Answers;

    public Session(string dataDir, IEnumerable<string> commands, params string[] options)
    {
        m_Commands = commands.ToList();
        Answers = AppSession.Run(dataDir, m_Commands.ToArray(), options);
    }

    /// <summary>The answer to the nth time this command was typed (1 = the first).</summary>
    public string this[string command, int occurrence = 1] =>
        Answers[m_Commands.Select((c, i) => (c, i)).Where(x => x.c == command).Skip(occurrence - 1).First().i];
}
