// Does the engine's part for the script: loads the scene, then reads commands from standard input,
// one a line, and passes them on as the UI and the frame loop would.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

PlayButton_Coroutine script = Scene.Load();
string line;
while ((line = Console.ReadLine()) != null)
{
    // At most three parts keep the spaces in the text of set: "set inputName my run" gives set,
    // inputName and "my run".
    string[] words = line.Split(' ', 3);
    try
    {
        switch (words[0])
        {
            case "set":
                // A name that is no field makes Scene.Get throw, and a missing name an index
                // error; the catch below prints either.
                object target = Scene.Get(script, words[1]);
                string text = words.Length > 2 ? words[2] : "";
                // A target that is neither Slider nor InputField fails the cast with
                // InvalidCastException.
                if (target is Slider slider)
                {
                    slider.value = float.Parse(text);
                }
                else
                {
                    ((InputField)target).text = text;
                }
                break;
            case "click":
                // The named method is sent as a button's event would send it; a name the script
                // lacks throws MissingMethodException.
                script.SendMessage(words[1]);
                break;
            case "frames":
                for (int frame = int.Parse(words[1]); frame > 0; frame--)
                {
                    script.SendMessage("Update");
                }
                break;
            case "show":
                Show(script);
                break;
            default:
                Console.WriteLine("Unknown command: " + line);
                break;
        }
    }
    catch (Exception e)
    {
        // Reading goes on after the error; the stub's SendMessage does not wrap exceptions, so the
        // script's own type shows.
        Console.WriteLine(e.GetType().Name + ": " + e.Message);
    }
}

// Prints what the screen holds: the fields and labels, the slider, the graph's points and the particles.
static void Show(PlayButton_Coroutine script)
{
    foreach (FieldInfo field in typeof(PlayButton_Coroutine).GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
    {
        switch (field.GetValue(script))
        {
            case InputField input:
                Console.WriteLine(field.Name + ": " + input.text);
                break;
            case Text label:
                // A label of several lines prints on one: the last newline is dropped and the
                // others become " | ".
                Console.WriteLine(field.Name + ": " + label.text.TrimEnd('\n').Replace("\n", " | "));
                break;
            case Slider slider:
                Console.WriteLine(field.Name + ": " + slider.value);
                break;
        }
    }
    var graph = (Transform)Scene.Get(script, "Graph");
    for (int i = 0; i < graph.childCount; i++)
    {
        Console.WriteLine("point " + i + ": " + graph.GetChild(i).position + " " + graph.GetChild(i).GetComponent<Image>().color);
    }
    for (int i = 0; i < script.ActuallyNumFish; i++)
    {
        Transform fish = script.allFish[i].transform;
        // Child 0 is the Body that Scene gives the prefab, which holds the Renderer.
        Console.WriteLine("particle " + i + ": " + fish.position + " " + fish.GetChild(0).GetComponent<Renderer>().material.color);
    }
}
