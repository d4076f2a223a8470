using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world for the process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a cleared world and its own data folder, and ends with no script
/// exception caught by the engine.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected EngineTest()
    {
        EngineHost.Clear();
        EngineHost.SetDataFolder(Path.Combine(Path.GetTempPath(), "platformer-tests", Guid.NewGuid().ToString("N")));
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        var exceptions = EngineHost.Exceptions.ToArray();
        EngineHost.Clear();
        Assert.Empty(exceptions);
    }
}
