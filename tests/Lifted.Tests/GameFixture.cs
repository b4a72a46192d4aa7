using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace Lifted.Tests
{
    /// <summary>
    /// Runs the real game, GameEngine.Instance as Program.Main starts it, on a thread of its own
    /// on the Xvfb display. Tests run code on that thread between frames and drive the display's
    /// keyboard and mouse with xdotool.
    /// </summary>
    public class GameFixture : IDisposable
    {
        private readonly BlockingCollection<Action> actions = new BlockingCollection<Action>();
        private readonly Thread thread;
        private readonly string window;
        public int Frame;

        /// <summary>
        /// What the game showed and played on its own first frames, before any test ran: its state
        /// and the name of the music cue then playing.
        /// </summary>
        public Enumerations.GameState FirstState;
        public string FirstMusic;

        public GameFixture()
        {
            // The README starts the game in its output folder, where Levels\ and the save file are.
            Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            thread = new Thread(() =>
            {
                GameEngine.Instance.Components.Add(new Pump(this));
                GameEngine.Instance.Run();
            });
            thread.Start();
            Frames(3);
            Do(() =>
            {
                FirstState = Engine.GameState;
                FirstMusic = GameEngine.MusicCue.IsPlaying ? GameEngine.MusicCue.Name : null;
            });
            window = Run("xdotool", "search --sync --pid " + Environment.ProcessId).Split('\n')[0];
        }

        private class Pump : GameComponent
        {
            private readonly GameFixture fixture;

            public Pump(GameFixture fixture) : base(GameEngine.Instance)
            {
                this.fixture = fixture;
            }

            public override void Update(GameTime gameTime)
            {
                fixture.Frame++;
                // Runs what was queued before this Update; what an action queues again runs after
                // the next one.
                for (int n = fixture.actions.Count; n > 0 && fixture.actions.TryTake(out Action action); n--)
                {
                    action();
                }
            }
        }

        /// <summary>
        /// Runs f on the game thread after the game's next Update and returns what it gives.
        /// </summary>
        public T Do<T>(Func<T> f)
        {
            T result = default(T);
            Exception error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            actions.Add(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
                done.Set();
            });
            Assert.True(done.Wait(TimeSpan.FromSeconds(120)), "the game stopped running");
            if (error != null)
            {
                throw new Exception("on the game thread: " + error.Message, error);
            }
            return result;
        }

        public void Do(Action a)
        {
            Do(() => { a(); return 0; });
        }

        /// <summary>
        /// Sends xdotool the commands, if any, then waits until done holds, checked on the game
        /// thread after every Update from before the commands are sent; gives the frame it first
        /// held at. The game reads input once a tick, and under load a tick runs many Updates.
        /// </summary>
        public int Until(Func<bool> done, string commands = null)
        {
            int frame = 0;
            ManualResetEventSlim found = new ManualResetEventSlim();
            Action check = null;
            check = () =>
            {
                if (done()) { frame = Frame; found.Set(); }
                else { actions.Add(check); }
            };
            actions.Add(check);
            if (commands != null)
            {
                Run("xdotool", commands);
            }
            Assert.True(found.Wait(TimeSpan.FromSeconds(120)), "not seen by the game");
            return frame;
        }

        public void Frames(int n)
        {
            int end = Do(() => Frame) + n;
            while (Do(() => Frame) < end) { }
        }

        public void Key(string key, int frames = 4)
        {
            Until(() => Keyboard.GetState().GetPressedKeyCount() > 0, "windowfocus --sync " + window + " keydown " + key);
            Frames(frames);
            Until(() => Keyboard.GetState().GetPressedKeyCount() == 0, "keyup " + key);
            Frames(4);
        }

        /// <summary>
        /// Moves the pointer to (x, y) in the game window, then presses or lets go of the left button,
        /// and waits until the game has seen that and then holds; gives the frame of that. The game
        /// sees where the pointer is only when a button changes.
        /// </summary>
        public int Mouse(float x, float y, string buttons, Func<bool> then = null)
        {
            ButtonState state = buttons.EndsWith("mouseup 1") ? ButtonState.Released : ButtonState.Pressed;
            return Until(() => Microsoft.Xna.Framework.Input.Mouse.GetState().LeftButton == state && (then == null || then()),
                "mousemove --window " + window + " " + (int)x + " " + (int)y + " " + buttons);
        }

        public void Click(float x, float y)
        {
            Mouse(x, y, "mousedown 1");
            Frames(3);
            Mouse(x, y, "mouseup 1");
            Frames(3);
        }

        public static string Run(string file, string arguments)
        {
            Process p = Process.Start(new ProcessStartInfo(file, arguments) { RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output.Trim();
        }

        public static GameEngine Engine
        {
            get { return GameEngine.Instance; }
        }

        public static Level TheLevel
        {
            get { return Get<Level>(Engine, "currentLevel"); }
        }

        public static Man TheMan
        {
            get { return Get<Man>(TheLevel, "man"); }
        }

        public static List<GameObject> Objects(string name)
        {
            return Get<List<GameObject>>(TheLevel, "objectList").FindAll(o => o.ToString() == name);
        }

        /// <summary>
        /// Starts level n the way the level select does.
        /// </summary>
        public void Play(int n)
        {
            Do(() =>
            {
                Set(Engine, "currentLevelInt", n);
                Engine.ChangeState(Enumerations.GameState.PLAYING);
            });
        }

        public static T Get<T>(object o, string name)
        {
            return (T)Field(o.GetType(), name).GetValue(o);
        }

        public static void Set(object o, string name, object value)
        {
            Field(o.GetType(), name).SetValue(o, value);
        }

        private static FieldInfo Field(Type t, string name)
        {
            FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static);
            return f ?? Field(t.BaseType, name);
        }

        public void Dispose()
        {
            Do(() => Engine.Exit());
            thread.Join(TimeSpan.FromSeconds(10));
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
