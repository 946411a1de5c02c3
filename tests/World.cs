/*
 * Gives every test a fresh engine and its own temporary persistent and data folders, reset and
 * deleted on dispose; tests run serially because these settings are global statics.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts from a fresh world, with its own save and data folders.</summary>
public abstract class World : IDisposable
{
    protected readonly string Folder = Directory.CreateTempSubdirectory("game-tests").FullName;

    protected World()
    {
        Engine.Reset();
        Application.persistentDataPath = Path.Combine(Folder, "Persistent");
        Application.dataPath = Path.Combine(Folder, "Data");
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(Folder, true);
    }

    protected static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }
}
