// Does the engine's part that the scene does in Unity: builds the objects that the script's fields
// expect, sets them into the fields and sends Start. The prefabs are blank placeholders.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    /// <summary>The script's component, with its fields filled and Start sent.</summary>
    public static PlayButton_Coroutine Load()
    {
        var script = new GameObject("PlayButton").AddComponent<PlayButton_Coroutine>();
        MethodInfo addComponent = typeof(GameObject).GetMethod(nameof(GameObject.AddComponent));
        foreach (FieldInfo field in typeof(PlayButton_Coroutine).GetFields(Fields))
        {
            if (typeof(Component).IsAssignableFrom(field.FieldType) && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
            {
                field.SetValue(script, addComponent.MakeGenericMethod(field.FieldType).Invoke(new GameObject(field.Name), null));
            }
        }

        script.fishPrefab = new GameObject("fishPrefab");
        new GameObject("Body").transform.SetParent(script.fishPrefab.transform);
        script.fishPrefab.transform.GetChild(0).gameObject.AddComponent<Renderer>();
        new GameObject("Marker").transform.SetParent(script.fishPrefab.transform);
        script.fishPrefab.transform.GetChild(1).gameObject.AddComponent<SpriteRenderer>();
        Set(script, "CubeFrame", new GameObject("CubeFrame"));
        var point = new GameObject("Point");
        point.AddComponent<Image>();
        Set(script, "Point", point);

        script.SendMessage("Start");
        return script;
    }

    /// <summary>The value of the script's field of that name, public or not.</summary>
    public static object Get(PlayButton_Coroutine script, string field) => typeof(PlayButton_Coroutine).GetField(field, Fields).GetValue(script);

    static void Set(PlayButton_Coroutine script, string field, object value) => typeof(PlayButton_Coroutine).GetField(field, Fields).SetValue(script, value);
}
