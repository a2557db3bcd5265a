using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine is one process-wide loop, so tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts a fresh "install": its own data folder, an editor platform, time 0. It fails
/// if a script threw during the test.
/// </summary>
public abstract class EngineTest : IDisposable
{
    readonly string folder = Path.Combine(Path.GetTempPath(), "pets-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Application.platform = RuntimePlatform.LinuxEditor;
        Screen.width = 1280;
        Screen.height = 720;
        Screen.dpi = 0f;
        Host.dataFolder = folder;
        Host.Restart();
    }

    public void Dispose()
    {
        Exception first = Host.errors.Count > 0 ? Host.errors[0] : null;
        Host.Restart();
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        Assert.Null(first);
    }

    /// <summary>Steps frames until done, failing after the given game time.</summary>
    protected static void Until(Func<bool> done, float seconds = 30f)
    {
        float end = Time.time + seconds;
        while (!done())
        {
            Assert.True(Time.time < end, "timed out");
            Host.Step();
        }
    }

    /// <summary>Adds a component of a fresh object, awake once its fields are set.</summary>
    protected static T Make<T>(Action<T> setup = null) where T : Component
    {
        T c = null;
        Host.Load(() =>
        {
            c = new GameObject(typeof(T).Name).AddComponent<T>();
            if (setup != null)
            {
                setup(c);
            }
        });
        return c;
    }
}
