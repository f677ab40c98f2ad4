using System;
using System.IO;
using Host;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the game as the host does, with a save file of its own and the printed lines kept; a test
    /// fails if the game's code threw.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string save = Path.Combine(Path.GetTempPath(), "tapshooter-test-" + Guid.NewGuid().ToString("N") + ".prefs");
        protected readonly StringWriter log = new StringWriter();
        readonly TextWriter console = Console.Out;
        protected Game game;

        protected GameTest()
        {
            Console.SetOut(log);
        }

        /// <summary>Starts the app (again), waits for scene "main" and agrees to the consent popup if it shows.</summary>
        protected Game Start(bool agree = true)
        {
            game = new Game(save);
            game.Wait(1.5f);
            if (agree && game.Object("rtGDPR").activeSelf) Run("press InGameUIManager.GDPRAgree");
            return game;
        }

        /// <summary>Values an earlier game left in the save file.</summary>
        protected void Saved(string key, int value)
        {
            PlayerPrefs.Open(save);
            PlayerPrefs.SetInt(key, value);
        }

        protected void Saved(string key, string value)
        {
            PlayerPrefs.Open(save);
            PlayerPrefs.SetString(key, value);
        }

        /// <summary>Taps the fire button n times, waiting out the reload each time.</summary>
        protected void Shoot(int n = 1, string handler = "GetTapToPlayerGunFire")
        {
            for (int i = 0; i < n; i++)
            {
                Run("press GunAnim." + handler);
                game.Wait(0.2f);
            }
        }

        protected string Run(string command)
        {
            string said = game.Run(command);
            Assert.StartsWith(command.Split(' ')[0] == "show" ? "" : command.Split(' ')[0], said);
            return said;
        }

        protected T Find<T>() where T : Component => game.Find<T>();

        protected GameObject Obj(string name) => game.Object(name);

        protected string TextOf(string name) => Obj(name).GetComponent<UnityEngine.UI.Text>().text;

        protected static GameDataManager Data => GameDataManager.Instance;

        public void Dispose()
        {
            Console.SetOut(console);
            int exceptions = Engine.Exceptions;
            Engine.Clear();
            File.Delete(save);
            Assert.True(exceptions == 0, "the game threw:\n" + log);
        }
    }
}
