// Plain stand-in for ScoreFlash (narayana games): ScoreFlashManager.Get(name) gives a flash whose pushed messages are printed
// as "<name>: <message>" and kept in Pushed; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class ScoreFlashManager : MonoBehaviour
{
    private static readonly List<string> pushed = new List<string>();
    private static readonly Dictionary<string, IScoreFlash> flashes = new Dictionary<string, IScoreFlash>();

    static ScoreFlashManager()
    {
        Engine.OnReset += () => pushed.Clear();
    }

    // Host-facing: every pushed message, as "<name>: <message>", in order.
    public static List<string> Pushed
    {
        get { return pushed; }
    }

    public static IScoreFlash Get(string name)
    {
        IScoreFlash flash;
        string key = name ?? "";
        if (!flashes.TryGetValue(key, out flash))
        {
            flash = new NamedScoreFlash(key);
            flashes[key] = flash;
        }
        return flash;
    }

    private class NamedScoreFlash : IScoreFlash
    {
        private readonly string name;

        public NamedScoreFlash(string name)
        {
            this.name = name;
        }

        public void PushLocal(object message)
        {
            string entry = name + ": " + message;
            pushed.Add(entry);
            Engine.Print(entry);
        }

        public void PushLocal(object message, Color color)
        {
            PushLocal(message);
        }
    }
}
