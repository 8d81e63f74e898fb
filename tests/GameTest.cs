using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine world with its own data folder, and one scene helper that
/// builds objects with the engine's messages held back until the builder returns.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly System.Reflection.Assembly GameAssembly = typeof(Room).Assembly;

    protected GameTest()
    {
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Screen.width = 1920;
        Screen.height = 1080;
        World.Reset(GameAssembly);
        World.Seed(1);
    }

    public virtual void Dispose() => World.Reset(GameAssembly);

    /// <summary>Registers the builder as a scene and loads it at once.</summary>
    protected static void Scene(Action build, string name = "Game")
    {
        World.RegisterScene(name, build);
        World.LoadScene(name);
    }

    /// <summary>A new object with the given components, under parent when given.</summary>
    protected static GameObject Obj(string name, GameObject parent = null, params Type[] components)
    {
        var go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent.transform, false);
        }
        return go;
    }

    /// <summary>Adds a component and sets its serialized fields by name.</summary>
    protected static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            World.Set(component, field, value);
        }
        return component;
    }

    /// <summary>An object with a clickable box collider of the given size at a world position.</summary>
    protected static GameObject Clickable(string name, Vector3 position, GameObject parent = null, float size = 4)
    {
        var go = Obj(name, parent, typeof(BoxCollider2D));
        go.transform.position = position;
        go.GetComponent<BoxCollider2D>().size = new Vector2(size, size);
        return go;
    }
}
