using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the program as the example does, from a fresh engine and an empty data folder, and
    /// keeps what it logs.
    /// </summary>
    public abstract class Play : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected Play()
        {
            Environment.SetEnvironmentVariable("GAME_DATA_PATH", DataPath);
            Console.SetOut(output);
            Scenes.Start();
        }

        protected string Log => output.ToString();

        protected void Run(params string[] lines)
        {
            foreach (string line in lines)
            {
                Commands.Run(line);
            }
        }

        /// <summary>
        /// Loads a scene from the title, as its Load button does, and starts it.
        /// </summary>
        protected void Load(string scene)
        {
            Run("call TitleMenu TitleSettingsMenu LoadGame " + scene, "wait 0.06");
        }

        protected static T Get<T>(string objectName)
        {
            return Commands.Find(objectName).GetComponent<T>();
        }

        protected static object Field(object target, string name)
        {
            return Inspector.Get(target, name);
        }

        protected string Text(string objectName)
        {
            return Get<TMPro.TMP_Text>(objectName).text;
        }

        public void Dispose()
        {
            Console.SetOut(console);
            if (Directory.Exists(DataPath))
            {
                Directory.Delete(DataPath, true);
            }
        }
    }
}
