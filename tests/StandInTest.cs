using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// Base of every test: a reset stand-in player and a save folder of its own.
public abstract class StandInTest : IDisposable
{
    protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "melnotra-test-" + Guid.NewGuid().ToString("N"));

    protected StandInTest()
    {
        Host.Reset();
        Host.PersistentDataPath = SaveDir;
        Directory.CreateDirectory(SaveDir);
    }

    protected string PlayerPlatform = "LinuxPlayer";

    // Runs the built player (player.dll beside the tests) on SaveDir and PlayerPlatform with the commands,
    // then quit, and returns all it printed; nothing may go to stderr and each click must land.
    protected string Play(params string[] commands)
    {
        var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false
        };
        foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "player.dll"), "--platform", PlayerPlatform, "--save", SaveDir })
            psi.ArgumentList.Add(arg);
        using (Process p = Process.Start(psi))
        {
            Task<string> output = p.StandardOutput.ReadToEndAsync(), errors = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(60000))
            {
                p.Kill(true);
                throw new TimeoutException("the player did not end");
            }
            Assert.Equal("", errors.Result);
            Assert.DoesNotContain("no clickable object", output.Result);
            return output.Result;
        }
    }

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(SaveDir))
            Directory.Delete(SaveDir, true);
    }
}
