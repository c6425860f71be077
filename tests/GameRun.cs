/*
 * Runs the built host as a child dotnet process for the end-to-end tests. Run picks a free
 * loopback port, can start the server there and wait for it to report that it listens, and passes
 * the port and a per-instance data folder through environment variables. It then feeds the script
 * on standard input and returns everything the host printed. Calls to Run on one instance share
 * the data folder, so a later Run sees what an earlier one saved, and Dispose deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

// The tests that start the host run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the built host as a child process, as the README's start command does: with the stand-in
/// server on 127.0.0.1 (unless told there is none), its own data folder and a script on standard input.
/// </summary>
class GameRun : IDisposable
{
    /// <summary>
    /// Found by walking up from the test output folder to the first folder that holds Game.slnx.
    /// </summary>
    public static readonly string Root = _FindRoot();
    public readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    readonly StringBuilder _serverLog = new StringBuilder();

    /// <summary>
    /// Locked because server lines are appended from the process output callback while a test reads
    /// the log.
    /// </summary>
    public string serverLog { get { lock (_serverLog) return _serverLog.ToString(); } }

    public string Run(string script, double offsetHours = 0, bool withServer = true)
    {
        int port = FreePort();
        Process server = withServer ? _StartServer(ref port, offsetHours) : null;
        var url = "http://127.0.0.1:" + port;
        var host = _Start("Host.dll", "", p =>
        {
            p.Environment["UNITY_PROJECT_DIR"] = Root;
            p.Environment["UNITY_DATA_DIR"] = dataDir;
            p.Environment["GAME_TIME_URL"] = url;
            p.Environment["RGSDK_HOST_URL"] = url;
        });
        // Reading starts before the script is written, so the host's output is collected while it
        // runs.
        var output = host.StandardOutput.ReadToEndAsync();
        // Carriage returns are removed and quit is appended, so the host gets plain
        // newline-separated commands and ends after the last one.
        host.StandardInput.Write(script.Replace("\r", "") + "\nquit\n");
        host.StandardInput.Close();
        // The host gets two minutes, then it is killed together with its child processes.
        if (!host.WaitForExit(120000))
            host.Kill(true);
        if (server != null)
        {
            server.Kill(true);
            server.WaitForExit();
        }
        // A failed time request at launch is thrown as an error when a server was started, and
        // ignored when none was.
        var failed = System.Text.RegularExpressions.Regex.Match(output.Result, "\\[NetTime\\] unavailable.*");
        if (withServer && failed.Success)
            throw new Exception("The launch's time request failed: " + failed.Value);
        return output.Result;
    }

    /// <summary>The screens the host printed, in order.</summary>
    public static string[] Screens(string output)
    {
        // Non-greedy matching keeps each screen between its own markers, so consecutive screens
        // come out separately.
        return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(
            System.Text.RegularExpressions.Regex.Matches(output, "=== screen ===[\\s\\S]*?=== end ==="), m => m.Value));
    }

    public void Dispose()
    {
        if (Directory.Exists(dataDir))
            Directory.Delete(dataDir, true);
    }

    static Process _Start(string dll, string args, Action<ProcessStartInfo> setup)
    {
        var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, dll) + " " + args)
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        if (setup != null)
            setup(info);
        return Process.Start(info);
    }

    public static int FreePort()
    {
        // Port 0 makes the system choose a free port. The port is released at once, so another
        // process can take it before the server binds it, and _StartServer retries for that case.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    /// <summary>Starts the stand-in server and waits until it says it listens; another port if this one was taken meanwhile.</summary>
    Process _StartServer(ref int port, double offsetHours)
    {
        for (int attempt = 1; ; attempt++)
        {
            var server = _Start("Server.dll", port + " " + offsetHours.ToString(System.Globalization.CultureInfo.InvariantCulture), null);
            var firstLine = new TaskCompletionSource<string>();
            server.OutputDataReceived += (s, e) =>
            {
                // Only the first line completes the task. A null Data marks the end of output, and
                // the check below treats it as a failure.
                firstLine.TrySetResult(e.Data);
                if (e.Data != null)
                    lock (_serverLog) _serverLog.AppendLine(e.Data);
            };
            server.BeginOutputReadLine();
            // The first line must name this exact port followed by a comma, so a longer port
            // number that starts with the same digits does not pass.
            if (firstLine.Task.Wait(30000) && firstLine.Task.Result != null && firstLine.Task.Result.StartsWith("[Server] listening on 127.0.0.1:" + port + ","))
                return server;
            server.Kill(true);
            // After three failed starts it gives up, reporting the server's first line or the
            // reason no line came.
            if (attempt == 3)
                throw new Exception("The stand-in server is not listening on port " + port + ": " + (firstLine.Task.IsCompleted ? firstLine.Task.Result ?? "it ended" : "no answer in 30 s"));
            port = FreePort();
        }
    }

    static string _FindRoot()
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        while (!File.Exists(Path.Combine(dir.FullName, "Game.slnx")))
            dir = dir.Parent;
        return dir.FullName;
    }
}
