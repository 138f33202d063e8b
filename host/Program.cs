using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. Loads "Intro", runs frames until the title ("Main") is up,
/// then prints what the title shows. PlayerPrefs persist, so a second run shows what the first saved.
/// </summary>
public static class Program
{
    public static int Main()
    {
        Engine.Reset(Environment.GetEnvironmentVariable("GAME_DATA_PATH"));
        Scenes.Register();
        SceneManager.LoadScene("Intro");
        if (!Engine.RunUntil(() => TitleUI.Instance != null && LifeTimer.Instance != null, 3000))
        {
            Console.WriteLine("The title did not load.");
            return 1;
        }
        Engine.RunSeconds(1.5f);

        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        Console.WriteLine("Gold: " + TitleUI.Instance.m_textGold.text);
        Console.WriteLine("Cubes: " + Static.s_cubeCount);
        Console.WriteLine("Lives: " + LifeTimer.Instance.m_ballCountText.text + " (" + LifeTimer.Instance.m_timerText.text + ")");
        Console.WriteLine("Equipped head, body, stick: " + Static.s_headIndex + ", " + Static.s_bodyIndex + ", " + Static.s_stickIndex);
        Console.WriteLine("Daily bonus popup: " + (GameManager.Instance.m_popDailyBonus.activeSelf ? "open" : "not shown"));
        Console.WriteLine("Saved in: " + Application.persistentDataPath);
        foreach (Exception e in Engine.errors)
            Console.WriteLine("Error: " + e.Message);
        return Engine.errors.Count == 0 ? 0 : 1;
    }
}
