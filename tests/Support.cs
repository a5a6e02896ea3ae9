using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Opens a scene through the start program and reads what it prints and logs.</summary>
    public abstract class SceneTest
    {
        protected Session Session { get; private set; }

        protected void Open(string scene = "Game")
        {
            Session = new Session(scene);
            Session.Frames(2);
        }

        protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

        protected static Vector3 ScreenOf(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

        protected static string Cmd(Vector3 screen) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F0} {1:F0}", screen.x, screen.y); }

        /// <summary>Runs the commands and returns all that was printed and logged meanwhile.</summary>
        protected string Run(params string[] commands)
        {
            TextWriter previous = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                foreach (string c in commands) Session.Run(c);
            }
            finally
            {
                Console.SetOut(previous);
            }
            return output.ToString();
        }
    }
}
