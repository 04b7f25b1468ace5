using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Peltalix.Player;
using UnityEngine;

namespace Peltalix.Tests
{
    /// <summary>
    /// The player started as a user starts it: its own PlayerPrefs file, typed commands, and the live
    /// objects to read back.
    /// </summary>
    public sealed class Game
    {
        public string PrefsPath { get; }
        public PlayerSession Session { get; }

        public Game(string prefsPath = null)
        {
            PrefsPath = prefsPath ?? Path.Combine(Path.GetTempPath(), "peltalix-" + Guid.NewGuid().ToString("N") + ".json");
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS", PrefsPath);
            Session = PlayerSession.Start();
        }

        /// <summary>Runs the commands in order and returns what they printed.</summary>
        public string Run(params string[] commands)
        {
            return string.Join("\n", commands.Select(Session.Execute));
        }

        /// <summary>Starts the player again on the same PlayerPrefs file (no quit: its flag is static).</summary>
        public Game Restart()
        {
            return new Game(PrefsPath);
        }

        /// <summary>A live object by name, inactive ones included.</summary>
        public static GameObject Find(string name)
        {
            return All().FirstOrDefault(go => go.name == name);
        }

        public static T Get<T>(string name) where T : Component
        {
            GameObject go = Find(name);
            return go == null ? null : go.GetComponent<T>();
        }

        public static IEnumerable<GameObject> All()
        {
            var stack = new Stack<Transform>(EngineHost.Roots.Reverse().Select(go => go.transform));
            while (stack.Count > 0)
            {
                Transform transform = stack.Pop();
                yield return transform.gameObject;
                for (int i = transform.childCount - 1; i >= 0; i--)
                {
                    stack.Push(transform.GetChild(i));
                }
            }
        }
    }
}
