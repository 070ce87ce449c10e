using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through example/'s scenes, as the start command does, and drives it by keys and frames.</summary>
static class Play
{
    public static void Menu()
    {
        Start("Menu");
    }

    /// <summary>Starts the game in that scene, with no manager kept from an earlier run.</summary>
    public static void Start(string scene)
    {
        AudioManager.instance = null;
        GameManager.instance = null;
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Wait(0.04f);
    }

    /// <summary>Return starts the intro, Return again loads Game at once.</summary>
    public static void Game()
    {
        Menu();
        Tap(KeyCode.Return);
        Tap(KeyCode.Return);
        Engine.Step();
    }

    public static void Wait(float seconds)
    {
        for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
        {
            Engine.Step();
        }
    }

    public static void Tap(KeyCode key)
    {
        Hold(key, Time.deltaTime);
    }

    /// <summary>The key is down for that long, then up for one frame.</summary>
    public static void Hold(KeyCode key, float seconds)
    {
        Input.Press(key);
        Wait(seconds);
        Release(key);
    }

    public static void Release(KeyCode key)
    {
        Input.Release(key);
        Engine.Step();
    }

    public static AudioSource[] Sources()
    {
        return UnityEngine.Object.FindObjectsOfType<AudioSource>();
    }

    public static List<string> Clips()
    {
        return Sources().SelectMany(source => source.played).Select(clip => clip.name).ToList();
    }

    public static void At(float x, float y, Component thing, float tolerance = 0.005f)
    {
        Assert.Equal(x, thing.transform.position.x, tolerance);
        Assert.Equal(y, thing.transform.position.y, tolerance);
    }
}
