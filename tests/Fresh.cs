// Each test starts from a fresh state: the static state of the scripts, the stand-ins and the host
// set back to its start, a new save folder, and what the game prints caught in Output. A test fails
// when a script threw inside the host.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Fresh : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    protected Fresh()
    {
        var types = new[] { typeof(Info), typeof(GameObject), typeof(Host) }.SelectMany(t => t.Assembly.GetTypes());
        foreach (var type in types.Where(t => !t.ContainsGenericParameters))
        {
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
            {
                f.SetValue(null, null);
            }
            if (type.TypeInitializer == null) continue;
            // Runs the static initializers again: TypeInitializer.Invoke does nothing once a type is set up.
            var rerun = new DynamicMethod("rerun", null, Type.EmptyTypes, type.Module, true);
            var il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            rerun.Invoke(null, null);
        }
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "dungeon-tests", Guid.NewGuid().ToString()));
        Console.SetOut(output);
    }

    protected string Output => output.ToString();

    /// <summary>Starts the host (the Menu scene), then runs the commands.</summary>
    protected static void Start(params string[] commands)
    {
        Host.Start();
        Run(commands);
    }

    protected static void Run(params string[] commands)
    {
        foreach (var c in commands) Host.Do(c);
    }

    /// <summary>From the menu to a new run of the hero, story closed, on the map.</summary>
    protected static void NewRun(int hero = 0, int seed = 1)
    {
        UnityEngine.Random.InitState(seed);
        Start("call MenuManager.PreGame", "call PreGameManager.SetHero " + hero, "call PreGameManager.StartGameCheck", "click popClose");
    }

    /// <summary>The GameOver scene after a won run of the hero with that score.</summary>
    protected static void WonGameOver(int hero, bool hardmode, params int[] score)
    {
        Start();
        Info.gameResult = 1; Info.Hero = hero; Info.hardmode = hardmode; Info.score = score;
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameOver");
        Host.Frame();
    }

    /// <summary>Starts a fight with an enemy of that type, as a chosen room or an event does.</summary>
    protected static FightManager Fight(string type)
    {
        Run("call FightManager.StartFight " + type);
        return Script<FightManager>();
    }

    /// <summary>Fires the named event, as EventManager.LoadEvent does once it has chosen it.</summary>
    protected static EventManager FireEvent(string name)
    {
        var em = Script<EventManager>();
        Run("call UIManager.LoadEventUI");
        em.eventToFire = em.allEventsBasic.Concat(em.allEventsCondition).Single(e => e.name == name);
        Run("call EventManager.LoadData", "call EventManager.LoadButtons");
        return em;
    }

    protected static T Script<T>() where T : MonoBehaviour => Host.Script<T>();

    protected static GameObject Find(string name) => GameObject.Find(name);

    /// <summary>The text of the scene's object of that name, shown or not.</summary>
    protected static string TextOf(string name) => GameObject.live.First(g => g.name == name && !g.destroyed).GetComponent<UnityEngine.UI.Text>().text;

    protected static bool Active(string name) => GameObject.live.Any(g => g.name == name && g.activeInHierarchy);

    protected static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);

    protected static void SetField(object o, string name, object value) => o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(o, value);

    protected static string Played(string name) => Find(name).GetComponent<Animator>().state;

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.True(Host.errors == 0, Output);
    }
}
