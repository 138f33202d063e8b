using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of every test: a clean engine, a fresh save folder, the game's and the stand-ins' static
/// state back to what a new process has, and the start's scenes registered.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string[] s_engineNamespaces = { "UnityEngine", "UnityEngine.UI", "UnityEngine.EventSystems",
        "UnityEngine.Events", "UnityEngine.SceneManagement", "UnityEngine.Networking", "UnityEngine.SocialPlatforms" };

    protected readonly string m_dataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        NewProcess();
    }

    /// <summary>What a new start of the program has: only the save folder is kept.</summary>
    protected void NewProcess()
    {
        ResetStatics(typeof(Static).Assembly);
        ResetStatics(typeof(JSONObject).Assembly);
        Engine.Reset(m_dataPath);
        Scenes.Register();
    }

    public void Dispose()
    {
        if (Directory.Exists(m_dataPath))
            Directory.Delete(m_dataPath, true);
    }

    /// <summary>Static fields to their defaults, then the type's initialiser again.</summary>
    static void ResetStatics(Assembly assembly)
    {
        foreach (Type type in assembly.GetTypes())
        {
            if (type.ContainsGenericParameters || s_engineNamespaces.Contains(type.Namespace))
                continue;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly)
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            if (type.TypeInitializer != null)
                RunInitializer(type.TypeInitializer);
        }
    }

    /// <summary>Reflection's Invoke skips a type initializer that already ran; a direct call does not.</summary>
    static void RunInitializer(ConstructorInfo initializer)
    {
        DynamicMethod call = new DynamicMethod("RunInitializer", null, Type.EmptyTypes, initializer.Module, true);
        ILGenerator il = call.GetILGenerator();
        il.Emit(OpCodes.Call, initializer);
        il.Emit(OpCodes.Ret);
        ((Action)call.CreateDelegate(typeof(Action)))();
    }

    /// <summary>Starts the game as the host does and runs frames until the title is up.</summary>
    protected void StartGame()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Intro");
        if (!Engine.RunUntil(() => TitleUI.Instance != null && LifeTimer.Instance != null, 3000))
            throw new Exception("the title did not load", Engine.errors.FirstOrDefault());
        Engine.Frames(2);
    }

    /// <summary>Fails with the first exception a message, coroutine or Invoke threw.</summary>
    protected static void AssertNoErrors()
    {
        if (Engine.errors.Count > 0)
            throw new Exception("the game threw", Engine.errors[0]);
    }
}
