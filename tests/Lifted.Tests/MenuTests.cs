using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;
using static Lifted.Enumerations;
using static Lifted.Tests.GameFixture;

namespace Lifted.Tests
{
    /// <summary>
    /// The title screen, the options screen, the level select and quitting, driven by the real
    /// keyboard and mouse.
    /// </summary>
    [Collection("Game")]
    public class MenuTests
    {
        private readonly GameFixture game;

        public MenuTests(GameFixture game)
        {
            this.game = game;
            game.Do(() => Engine.ChangeState(GameState.INTRO));
        }

        private MenuState Menu()
        {
            return game.Do(() => Engine.MenuState);
        }

        private GameState State()
        {
            return game.Do(() => Engine.GameState);
        }

        [Fact]
        public void StartsOnTheTitleScreenWithTheMenuMusic()
        {
            Assert.Equal(GameState.INTRO, game.FirstState);
            Assert.Equal("MenuScreen", game.FirstMusic);
            game.Do(() =>
            {
                Assert.Equal(1000, Engine.GraphicsDevice.PresentationParameters.BackBufferWidth);
                Assert.Equal(700, Engine.GraphicsDevice.PresentationParameters.BackBufferHeight);
            });
        }

        [Fact]
        public void ArrowKeysMoveTheHighlightRoundTheMenuAndEnterOnStartPlaysTutorialOne()
        {
            while (Menu() != MenuState.START)
            {
                game.Key("Up");
            }
            game.Key("Up");
            Assert.Equal(MenuState.EXIT, Menu());
            game.Key("Down");
            Assert.Equal(MenuState.START, Menu());
            game.Key("Down");
            game.Key("Down");
            Assert.Equal(MenuState.OPTIONS, Menu());
            game.Key("Up");
            game.Key("Up");
            game.Key("Return");
            Assert.Equal(GameState.PLAYING, State());
            Assert.Equal(1, game.Do(() => Get<int>(Engine, "currentLevelInt")));
            Assert.Equal("LevelPlay", GameEngine.MusicCue.Name);
        }

        [Fact]
        public void PressingOverAHotspotHighlightsItReleasingOpensOptionsWhichReturnsToTheTitle()
        {
            game.Mouse(700, 440, "mousedown 1");
            Assert.Equal(MenuState.OPTIONS, Menu());
            Assert.Equal(GameState.INTRO, State());
            // From the frame the release is seen until the title is back.
            int shown = 0;
            int back = game.Mouse(700, 440, "mouseup 1", () =>
            {
                shown = shown > 0 ? shown : game.Frame;
                return Engine.GameState == GameState.INTRO;
            });
            Assert.Equal(20, back - shown);
        }

        [Fact]
        public void QGoesBackToTheTitleFromALevel()
        {
            game.Play(2);
            game.Key("q");
            Assert.Equal(GameState.INTRO, State());
            Assert.Equal("MenuScreen", GameEngine.MusicCue.Name);
        }

        [Fact]
        public void LoadWithNoSaveFileOpensTheTutorialsAndTheFirstLevelOnly()
        {
            File.Delete(@"Content\SaveFile.xml");
            while (Menu() != MenuState.LOAD)
            {
                game.Key("Down");
            }
            game.Key("Return");
            Assert.Equal(GameState.LEVEL_SELECT, State());
            Assert.Equal(6, game.Do(() => Get<int>(Engine, "maxLevelBeaten")));

            // The box of level 8 (the second regular level) is locked; level 7 (shown as 1) and T2 are open.
            game.Click(Constants.LEVEL_SELECT_XS[7], Constants.LEVEL_SELECT_YS[7]);
            Assert.Equal(GameState.LEVEL_SELECT, State());
            game.Click(Constants.LEVEL_SELECT_XS[6], Constants.LEVEL_SELECT_YS[6]);
            Assert.Equal(GameState.PLAYING, State());
            Assert.Equal(7, game.Do(() => Get<int>(Engine, "currentLevelInt")));
            game.Do(() => Engine.ChangeState(GameState.LEVEL_SELECT));
            game.Click(Constants.LEVEL_SELECT_XS[1], Constants.LEVEL_SELECT_YS[1]);
            Assert.Equal(GameState.PLAYING, State());
            Assert.Equal(2, game.Do(() => Get<int>(Engine, "currentLevelInt")));
        }

        [Fact]
        public void SavedProgressLoadsBackAndABrokenSaveFileLeavesTheFirstLevelOpen()
        {
            game.Do(() =>
            {
                Set(Engine, "maxLevelBeaten", 12);
                Get<System.Collections.Generic.List<float>>(Engine, "scores")[3] = 512.5f;
                Engine.SaveGame();
                Set(Engine, "maxLevelBeaten", 6);
                Get<System.Collections.Generic.List<float>>(Engine, "scores")[3] = 0;
                Engine.LoadGame();
                Assert.Equal(12, Get<int>(Engine, "maxLevelBeaten"));
                Assert.Equal(512.5f, Get<System.Collections.Generic.List<float>>(Engine, "scores")[3]);

                File.WriteAllText(@"Content\SaveFile.xml", "<SAVE><MAXLEVEL>twelve</MAXLEVEL></SAVE>");
                Engine.LoadGame();
                Assert.Equal(6, Get<int>(Engine, "maxLevelBeaten"));
            });
        }

        /// <summary>
        /// The game as the README starts it, in a process of its own: a 1000x700 window showing
        /// the title screen, closed by Esc, and by EXIT on the menu.
        /// </summary>
        [Theory]
        [InlineData("Escape")]
        [InlineData("Up Return")]
        public void StartsInAWindowOfItsOwnAndQuits(string keys)
        {
            Process p = Process.Start(new ProcessStartInfo("dotnet", "Lifted.dll") { WorkingDirectory = AppContext.BaseDirectory });
            try
            {
                // While the game starts, a hidden window of its own comes and goes before the one it
                // shows. xdotool stops with nothing found when a window it reads is closed meanwhile,
                // and import waits for a click when its window is gone: look again until the shown
                // window is found.
                string w = "";
                int tries = 0;
                while (w == "")
                {
                    Assert.True(++tries < 200, "no window");
                    w = Run("xdotool", "search --sync --onlyvisible --pid " + p.Id).Split('\n')[0];
                }
                // Waits for the title screen (the START picture) to be drawn.
                tries = 0;
                while (!Run("import", "-window " + w + " -crop 1x1+500+300 -depth 8 txt:-").Contains("srgb(59,91,140)"))
                {
                    Assert.True(++tries < 200, "no title screen");
                    Thread.Sleep(100);
                }
                Assert.Contains("Geometry: 1000x700", Run("xdotool", "getwindowgeometry " + w));
                foreach (string key in keys.Split(' '))
                {
                    Run("xdotool", "windowfocus --sync " + w + " keydown " + key + " sleep 0.2 keyup " + key + " sleep 0.2");
                }
                Assert.True(p.WaitForExit(20000));
            }
            finally
            {
                if (!p.HasExited)
                {
                    p.Kill();
                }
            }
        }
    }
}
