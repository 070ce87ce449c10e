// The host's part of the engine for this game: starts in Menu, feeds the keys read from standard input,
// runs the frames and prints the screen after each wait.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
// LoadScene only records the name; the Step below builds Menu at the end of that frame, so the
// scene exists before any input is read.
SceneManager.LoadScene("Menu");
Engine.Step();
string input;
while ((input = Console.ReadLine()) != null)
{
    string[] words = input.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0 || words[0].StartsWith('#'))
    {
        continue;
    }
    // A missing argument becomes an empty string, which matches no key name, so a bare press or
    // release reports an unknown key.
    string argument = words.Length > 1 ? words[1] : "";
    // Only exact enum names pass, so case matters, and numeric strings are refused even though
    // Enum.Parse would take them.
    bool isKey = Enum.GetNames<KeyCode>().Contains(argument);
    if ((words[0] == "press" || words[0] == "release") && !isKey)
    {
        Console.WriteLine($"unknown key: {argument}");
    }
    else if (words[0] == "press")
    {
        // The key is only queued; it turns down at the next Step, so the game sees it only through
        // a following wait of at least one frame.
        Input.Press(Enum.Parse<KeyCode>(argument));
    }
    else if (words[0] == "release")
    {
        Input.Release(Enum.Parse<KeyCode>(argument));
    }
    else if (words[0] == "wait" && float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
    {
        // The frame count is seconds over deltaTime, rounded: with 0.02 s frames, wait 0.5 runs 25
        // Steps, while wait 0 or a negative wait runs none but still prints.
        for (int frame = (int)Math.Round(seconds / Time.deltaTime); frame > 0; frame--)
        {
            Engine.Step();
        }
        Show();
    }
    else
    {
        Console.WriteLine($"unknown command: {input.Trim()}");
    }
}

static void Show()
{
    Console.WriteLine(FormattableString.Invariant($"== {SceneManager.activeScene} at {Time.time:0.00} s"));
    // Clips played since the last Show are printed once and then cleared, so each appears only
    // after the wait in which it played.
    AudioSource[] sources = UnityEngine.Object.FindObjectsOfType<AudioSource>();
    if (sources.Any(source => source.played.Count > 0))
    {
        Console.WriteLine("clips: " + string.Join(", ", sources.SelectMany(source => source.played)));
    }
    Array.ForEach(sources, source => source.played.Clear());
    AudioSource[] playing = sources.Where(source => source.isPlaying).ToArray();
    Console.WriteLine("playing " + (playing.Length == 0 ? "nothing"
        : string.Join(", ", playing.Select(source => FormattableString.Invariant($"{source.clip} {source.volume:0.00}")))));
    // Returning here keeps the Game fields, which may be unset or left from an earlier build, out
    // of the Menu output.
    if (SceneManager.activeScene == "Menu")
    {
        Console.WriteLine(FormattableString.Invariant($"title alpha {Scenes.title.alpha:0.00}"));
        if (Scenes.dialog.activeSelf)
        {
            Console.WriteLine($"dialog {Scenes.speaker.text}: {Scenes.line.text}");
        }
        return;
    }
    // Until a mesh is assigned there is none, and an empty vertex array stands in.
    Vector3[] vertices = Scenes.lightMesh.mesh ? Scenes.lightMesh.mesh.vertices : new Vector3[0];
    // Reach is the largest vertex distance from the mesh's local origin; DefaultIfEmpty makes it 0
    // when there are no vertices.
    float reach = vertices.Select(vertex => vertex.magnitude).DefaultIfEmpty().Max();
    Console.WriteLine($"boy {Scenes.boy.transform.position} {Scenes.boyAnimator.state}, light "
        + (Scenes.light.enabled ? FormattableString.Invariant($"{vertices.Length} vertices, reach {reach:0.00}") : "off"));
    Console.WriteLine($"dog {Scenes.dog.transform.position} {Scenes.dogAnimator.state}");
    Console.WriteLine("items " + string.Join(", ", Scenes.items.Where(item => item).Select(item => $"{item.ItemID} {item.transform.position}")));
    Console.WriteLine("cameras " + string.Join(", ", Scenes.cameras.Select(camera => camera.position)));
    foreach ((string who, Text notice) in new[] { ("boy", Scenes.boyNotice), ("dog", Scenes.dogNotice) })
    {
        // Line breaks are written as \n so each notice stays on one output line.
        Console.WriteLine(FormattableString.Invariant($"{who} notice \"{notice.text.Replace("\n", "\\n")}\" alpha {notice.color.a:0.00}"));
    }
    Console.WriteLine("quests " + string.Join(", ", Scenes.quests.Select(quest => $"{quest.text} {quest.color}")));
    // Index 0 is the boy's ending and 1 the dog's, the order in which BuildGame fills endings and
    // endingGroups.
    for (int i = 0; i < 2; i++)
    {
        if (Scenes.endings[i].activeSelf)
        {
            Console.WriteLine(FormattableString.Invariant($"ending: {(i == 0 ? "the boy" : "the dog")} wins, alpha {Scenes.endingGroups[i].alpha:0.00}"));
        }
    }
}
