// Starts the game headless on the engine stand-in: lays out the scene's root scripts where a scene would,
// runs frames for the seconds given on the command line, and prints the text screen.
using System;
using System.Reflection;
using UnityEngine;

public static class Program
{
    // The scene: GameControl and SoundControl on one object, each panel's root script on its panel, a blank
    // track and sprite where the art would be, and the blank rows that code counts with childCount. The create
    // and stage panels start hidden, so their scripts wake when first shown, after the config tables are loaded.
    public static GameControl SetUp()
    {
        EngineHost.Reset();
        var game = new GameObject("Game").AddComponent<GameControl>();
        game.gameObject.AddComponent<SoundControl>().MusicAssets = new AudioClip[] { new AudioClip() };

        var start = game.StartPanel.AddComponent<StartManager>();
        start.SaveControl.ListPanel.transform.GetChild(2);
        game.StartPanel.SetActive(false);
        game.StartPanel.AddComponent<ImageControl>().ShowSprites = new Sprite[] { new Sprite() };
        game.StartPanel.SetActive(true);

        game.CreatePanel.SetActive(false);
        game.CreatePanel.AddComponent<CreateManager>();
        game.StagePanel.SetActive(false);

        var stage = game.StagePanel.AddComponent<StageManager>();
        var handle = game.StagePanel.AddComponent<HandleControl>();
        // The screens a scene starts hidden: each shows itself when it is opened.
        foreach (FieldInfo field in typeof(StageManager).GetFields())
        {
            (field.GetValue(stage) as GameObject)?.SetActive(false);
        }
        stage.GuideControl.gameObject.SetActive(false);
        foreach (FieldInfo field in typeof(HandleControl).GetFields())
        {
            if (field.FieldType.Name.EndsWith("Control"))
                ((MonoBehaviour)field.GetValue(handle)).gameObject.SetActive(false);
        }
        stage.ScorePanel.GetComponent<ScoreControl>().UpPanel.transform.GetChild(0).GetChild(2);
        stage.SstatePanel.GetComponent<SstateControl>().UpPanel.transform.GetChild(0).GetChild(2);
        handle.SstateControl.UpPanel.transform.GetChild(0).GetChild(2);
        handle.ScourseControl.UpPanel.transform.GetChild(0).GetChild(2);
        return game;
    }

    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0]) : 2;
        SetUp();
        for (int frame = 0; frame < seconds * Application.targetFrameRate; frame++)
        {
            EngineHost.Step();
        }
        Console.Write(EngineHost.Screen());
    }
}
