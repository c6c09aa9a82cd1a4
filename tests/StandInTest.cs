using System;
using System.IO;
using UnityEngine;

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

    public void Dispose()
    {
        Host.Reset();
        if (Directory.Exists(SaveDir))
            Directory.Delete(SaveDir, true);
    }
}
