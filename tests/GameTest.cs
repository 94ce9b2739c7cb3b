using System.Collections;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts a scene through the host, as the player does, and reads what the game shows.</summary>
public abstract class GameTest
{
    protected Host host;

    /// <summary>Starts the host; the price counters are static, so each test starts them anew.</summary>
    protected void Play(int scene = 1)
    {
        const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(Exhibit).GetField("totalPropCount", flags).SetValue(null, 0);
        ((IDictionary)typeof(Exhibit).GetField("dogsOfTypeCount", flags).GetValue(null)).Clear();
        host = new Host(scene);
    }

    protected string Do(params string[] commands) => string.Concat(commands.Select(host.Do));

    /// <summary>The reward screen of one snootbox, opened and left, so that its rewards are in the shop.</summary>
    protected void OpenSnootbox() => Do("press Snootbox", "press Chest", "wait 1.3", "press Continue");

    protected static bool Shown(string name) => Host.Find(name) != null;
    protected static T Get<T>(string name) => Host.Find(name).GetComponent<T>();
    protected static string Text(string name) => Get<TextMeshProUGUI>(name).text;

    protected static GameObject Child(GameObject parent, string name) =>
        Enumerable.Range(0, parent.transform.childCount).Select(i => parent.transform.GetChild(i).gameObject).First(g => g.name == name);

    protected static string Text(GameObject parent, string name) => Child(parent, name).GetComponent<TextMeshProUGUI>().text;

    /// <summary>The objects of that name, shown or hidden.</summary>
    protected static GameObject[] All(string name) => Engine.Objects().Where(g => g.name == name).ToArray();

    protected static GameObject[] Pressable(string name) => All(name).Where(g => g.activeInHierarchy && g.GetComponent<Button>().interactable).ToArray();

    protected static string[] Playing() => Host.Find("SoundHandler").GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
}
