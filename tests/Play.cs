// Test helper: starts the host at a scene and runs its commands, collecting the printed events.
using System.Collections.Generic;
using System.Linq;
using Example;
using UnityEngine;

namespace Tests
{
    public class Play
    {
        public readonly List<string> Lines = new List<string>();

        public Play(string scene, int seed = 1)
        {
            PlayerPrefs.DeleteAll();
            EngineHost.Print = Lines.Add;
            Host.Start(scene, seed);
        }

        public Play Run(params string[] commands)
        {
            foreach (string c in commands) Host.Run(c);
            return this;
        }

        public bool Has(string line) { return Lines.Contains(line); }

        public int IndexOf(string line) { return Lines.IndexOf(line); }

        public IEnumerable<string> Errors { get { return Lines.Where(l => l.StartsWith("error")); } }
    }
}
