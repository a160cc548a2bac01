using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in and the game's singletons are static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class World
{
    /// <summary>A fresh run of the game, from BootScene into HomeScene.</summary>
    public static PurseManager Start()
    {
        Engine.Reset();
        FB.Reset();
        GameManager.AutoOpenStore = false;
        Scenes.Start();
        Engine.Run(0.2f);
        return PurseManager.instance;
    }

    public static void Load(string scene)
    {
        Loader.instance.Show(scene);
        Engine.Run(0.2f);
    }

    public static void Click(Component c)
    {
        c.GetComponent<Button>().onClick.Invoke();
    }

    public static AppEvent LastEvent()
    {
        return FB.loggedEvents[FB.loggedEvents.Count - 1];
    }
}
