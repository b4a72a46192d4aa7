/*
 * Plays levels of the shared running game in two ways: some tests send real keys and clicks
 * through the fixture and read the result with Do, while the others run wholly inside one Do
 * action, calling LoadLevel and then Level.Update themselves, so the game loop cannot step in
 * between their changes and checks. Objects are placed with Level.AddObject and found again by
 * their ToString name, and private fields are read through the fixture's reflection helpers.
 */
using System.Collections.Generic;
using System.IO;
using Box2DX.Common;
using Box2DX.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;
using static Lifted.Enumerations;
using static Lifted.Tests.GameFixture;

namespace Lifted.Tests
{
    /// <summary>
    /// Playing a level: the UFO, the beam, the man's rules, buttons, fans, restarting, winning and
    /// the level files. Rules run on real physics steps of a level that GameEngine.LoadLevel built
    /// (31 is Levels/lvltest.xml: the UFO at 500,60 and the man at 740,550).
    /// </summary>
    [Collection("Game")]
    public class PlayTests
    {
        private readonly GameFixture game;

        public PlayTests(GameFixture game)
        {
            this.game = game;
            // The game is shared by the whole Game collection and keeps whatever the previous test
            // left, so each test starts from the title screen.
            game.Do(() => Engine.ChangeState(GameState.INTRO));
        }

        /// <summary>
        /// Advances the current level n updates on the calling thread; every caller runs it inside
        /// Do, on the game thread. timer is passed on as Update's second argument, and the
        /// countdown and score tests set it to 10000.
        /// </summary>
        private static void Steps(int n, double timer = 0)
        {
            for (int i = 0; i < n; i++)
            {
                TheLevel.Update(new GameTime(), timer);
            }
        }

        /// <summary>
        /// The position is in the game's pixels, as the Box2DX layer reports it.
        /// </summary>
        private static Vec2 Position(GameObject o)
        {
            return o.GetPrimaryBody().GetPosition();
        }

        /// <summary>
        /// penetrable and liftable are passed on as given, so obstacles are added with liftable
        /// false and cannot be beamed themselves.
        /// </summary>
        private static void Add(string type, float x, float y, float angle = 0, bool penetrable = false, bool liftable = true)
        {
            TheLevel.AddObject("OBJECT", type, new Vec2(x, y), penetrable, liftable, angle);
        }

        [Fact]
        public void ADMoveTheUfoAndHoldingTheLeftButtonBeamsALiftableThingTowardIt()
        {
            game.Play(1);
            float x0 = game.Do(() => Position(TheLevel.Ship).X);
            // d is held for 10 frames and a for 20, and the UFO must move more than 5 pixels each
            // way.
            game.Key("d", 10);
            float x1 = game.Do(() => Position(TheLevel.Ship).X);
            Assert.True(x1 > x0 + 5);
            game.Key("a", 20);
            Assert.True(game.Do(() => Position(TheLevel.Ship).X) < x1 - 5);

            Vec2 crate = game.Do(() => Position(Objects("crate")[0]));
            // The pointer goes to the crate's own position, so the beam is aimed straight at it.
            game.Mouse(crate.X, crate.Y, "mousedown 1");
            game.Frames(30);
            game.Do(() =>
            {
                Assert.True(Beam.BeamCue.IsPlaying);
                Assert.Same(GameObject.abduct, Get<Texture2D>(TheLevel.Ship, "image"));
                Assert.True(Position(Objects("crate")[0]).Y < crate.Y - 20);
            });
            game.Mouse(crate.X, crate.Y, "mouseup 1");
            game.Frames(3);
            game.Do(() =>
            {
                // After the release the cue must be gone entirely, not just stopped, so BeamCue is
                // checked for null.
                Assert.Null(Beam.BeamCue);
                Assert.Same(GameObject.ufo, Get<Texture2D>(TheLevel.Ship, "image"));
            });
        }

        /// <summary>
        /// A crate lies below the UFO; the beam is aimed at (aimX, aimY) with something in its way.
        /// </summary>
        [Theory]
        [InlineData("horiwall", true, 0, 500, 300, 500, 500, true)]
        [InlineData("metalhoriwall", false, 0, 500, 300, 500, 500, false)]
        [InlineData("mirror", false, 180, 560, 250, 549, 250, true)]
        public void TheBeamPassesGlassTurnsAtAMirrorAndStopsAtASolidWall(string obstacle, bool penetrable, float angle,
            float x, float y, float aimX, float aimY, bool lifted)
        {
            game.Play(31);
            game.Do(() =>
            {
                // The obstacle is not liftable, so only the crate can move.
                Add(obstacle, x, y, angle, penetrable, false);
                // The mirror sends the beam down and to the left, to x 475 at the floor.
                Add("crate", obstacle == "mirror" ? 475 : 500, 540);
            });
            // The 40 frames let the new crate settle before its starting height is read.
            game.Frames(40);
            // The crate is read as the second match, the one added above.
            float y0 = game.Do(() => Position(Objects("crate")[1]).Y);
            game.Mouse(aimX, aimY, "mousedown 1");
            game.Frames(40);
            game.Mouse(aimX, aimY, "mouseup 1");
            // lifted expects a rise of more than 20 pixels; the metal wall row expects the crate
            // to stay below that.
            Assert.Equal(lifted, game.Do(() => Position(Objects("crate")[1]).Y) < y0 - 20);
        }

        /// <summary>
        /// Both mirrors' faces lie inside the UFO's round sensor, which a segment starting in it
        /// passes over, so a beam aimed straight across bounces between them.
        /// </summary>
        [Fact]
        public void ABeamBetweenTwoMirrorsFacingEachOtherIsCutShort()
        {
            game.Play(31);
            game.Do(() =>
            {
                Add("mirror", 470, 60, 0, false, false);
                Add("mirror", 530, 60, 180, false, false);
            });
            // Aimed at 700,60, level with the UFO, so the beam runs straight across toward the
            // mirror at 530.
            game.Mouse(700, 60, "mousedown 1");
            game.Frames(3);
            // The count is taken while the button is still held, three frames after the press.
            int segments = game.Do(() => Get<BeamComponent>(Get<Beam>(TheLevel, "beam"), "components").Count());
            game.Mouse(700, 60, "mouseup 1");
            // The last segment cast leaves a next one behind that is never cast.
            Assert.InRange(segments, 3, Constants.MAX_BEAM_SEGMENTS + 1);
        }

        [Fact]
        public void TouchingTheUfoWinsTheLevel()
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                Steps(30);
                Assert.False(TheLevel.Win);
                // A second UFO object is put exactly where the man is, so the two touch within the
                // next two steps.
                TheLevel.AddObject("UFO", Position(TheMan));
                Steps(2);
                Assert.True(TheLevel.Win);
            });
        }

        /// <summary>
        /// above is how far over the man the food starts: 60 drops it onto him, and 0 puts it at
        /// his own position.
        /// </summary>
        [Theory]
        [InlineData("cake", ManState.BIG, 30f, 60f)]
        [InlineData("celery", ManState.SMALL, 30f, 60f)]
        [InlineData("teddy", ManState.NORMAL, 40f, 60f)]
        // Put down on him, the teddy touches several of his parts in the same step.
        [InlineData("teddy", ManState.NORMAL, 40f, 0f)]
        public void FoodThatTouchesTheManIsEatenAndChangesHim(string food, ManState state, float sleep, float above)
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                Steps(30);
                TheMan.DecreaseSleep(2.5f);
                Vec2 p = Position(TheMan);
                Add(food, p.X, p.Y - above);
                // The last match is taken as the food just added, so a piece of the same name
                // already in the level is not the one checked.
                GameObject added = Objects(food)[Objects(food).Count - 1];
                Steps(60);
                Assert.Equal(state, TheMan.State);
                Assert.Equal(sleep, TheMan.Sleep);
                // The same instance is looked for, so an eaten food must have left objectList,
                // whatever else of its name remains.
                Assert.DoesNotContain(added, Get<List<GameObject>>(TheLevel, "objectList"));
            });
        }

        [Fact]
        public void AHardKnockDrainsHisSleep()
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                Steps(30);
                // 50 is his sleep after the level settles, and the loop below watches for any drop
                // from it.
                Assert.Equal(50f, TheMan.Sleep);
                // Dropped from height 150, 10 pixels left of his centre, so it falls onto him.
                Add("crate", Position(TheMan).X - 10, 150);
                // Steps at most 150 times and stops as soon as his sleep changes.
                for (int i = 0; i < 150 && TheMan.Sleep == 50; i++)
                {
                    Steps(1);
                }
                Assert.True(TheMan.Sleep < 50);
            });
        }

        [Fact]
        public void AFanTearsHimApartAndAfterTheCountdownHeIsBackAtHisStartWithNoScore()
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                Steps(30);
                // The fan is 40 pixels to his left at his height; three steps later his first
                // joint slot must be empty.
                Add("fan", Position(TheMan).X - 40, Position(TheMan).Y, 0, false, false);
                Steps(3);
                Assert.Null(Get<Joint[]>(TheMan, "joints")[0]);
                // With timer 10000 the restart countdown runs out within these 100 steps, after
                // which his joints must be back and he must be within 10 pixels of
                // OriginalPosition.
                Steps(100, 10000);
                Assert.NotNull(Get<Joint[]>(TheMan, "joints")[0]);
                Assert.True((Position(TheMan) - TheMan.OriginalPosition).Length() < 10);
                Assert.Equal(0f, TheLevel.GetScore());
            });
        }

        [Fact]
        public void SleepAtZeroWakesHimAndTheTryStartsOverWithNoScore()
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                Steps(30);
                // The test takes a decrease of 10 as enough to bring his sleep to zero.
                TheMan.DecreaseSleep(10);
                Steps(3, 10000);
                Assert.Equal(50f, TheMan.Sleep);
                Assert.Equal(0f, TheLevel.GetScore());
            });
        }

        [Fact]
        public void TheScoreFallsWithTimeAndLostSleep()
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                // The third argument to Assert.Equal compares to one decimal place.
                Steps(1, 10000);
                Assert.Equal(1250f, TheLevel.GetScore(), 1);
                TheLevel.AddToSleep(5);
                Steps(1, 10000);
                // After AddToSleep(5) the score expected is 10000/14, about 714.3;
                // AddToSleep(-100) then brings back the same 1250 as with no change at all.
                Assert.Equal(10000f / 14, TheLevel.GetScore(), 1);
                TheLevel.AddToSleep(-100);
                Steps(1, 10000);
                Assert.Equal(1250f, TheLevel.GetScore(), 1);
            });
        }

        [Fact]
        public void ACrateDroppedOnAButtonTurnsTheRoomsWallsToGlass()
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                // The crate lands on this OBJECT button; the FLOOR button below is also in
                // floorList, so Assert.All requires it to turn penetrable with the walls.
                Add("button", 450, 555);
                // A button among the room's pieces, as a level file's FLOOR can give.
                TheLevel.AddObject("FLOOR", "button", new Vec2(300, 555), false, false, 0);
                // After 20 steps, before any crate, nothing in floorList may be penetrable yet.
                Steps(20);
                Assert.DoesNotContain(Get<List<GameObject>>(TheLevel, "floorList"), wall => wall.Penetrable);
                // Dropped from 350 straight over the button at x 450.
                Add("crate", 450, 350);
                Steps(100);
                Assert.All(Get<List<GameObject>>(TheLevel, "floorList"), wall => Assert.True(wall.Penetrable));
            });
        }

        [Fact]
        public void AFanBlowsWhatIsInFrontOfIt()
        {
            game.Do(() =>
            {
                Engine.LoadLevel(31);
                // At angle 0 the fan at x 600 must push the teddy at 450, on its left, more than
                // 10 pixels further left.
                Add("fan", 600, 560, 0, false, false);
                Add("teddy", 450, 560);
                Steps(20);
                float x0 = Position(Objects("teddy")[0]).X;
                Steps(100);
                Assert.True(Position(Objects("teddy")[0]).X < x0 - 10);
            });
        }

        [Fact]
        public void RAndTheBottomBarRestartTheLevelAndLeadToTheTitleOrTheLevelSelect()
        {
            game.Play(2);
            Level before = game.Do(() => TheLevel);
            // A restart builds a new Level object, so the test checks object identity rather than
            // state.
            game.Key("r");
            Assert.NotSame(before, game.Do(() => TheLevel));
            before = game.Do(() => TheLevel);
            // The bottom bar buttons sit at y 660: x 740 restarts, 520 goes to the title, and 620
            // goes to the level select.
            game.Click(740, 660);
            Assert.NotSame(before, game.Do(() => TheLevel));
            Assert.Equal(GameState.PLAYING, game.Do(() => Engine.GameState));
            game.Click(520, 660);
            Assert.Equal(GameState.INTRO, game.Do(() => Engine.GameState));
            game.Play(2);
            game.Click(620, 660);
            Assert.Equal(GameState.LEVEL_SELECT, game.Do(() => Engine.GameState));
        }

        [Fact]
        public void WinningShowsTheScoreSavesTheProgressAndEnterPlaysTheNextLevel()
        {
            // With no save file and maxLevelBeaten at 6, winning level 7 must write a new file
            // holding MAXLEVEL 7.
            File.Delete(@"Content\SaveFile.xml");
            game.Do(() => Set(Engine, "maxLevelBeaten", 6));
            game.Play(7);
            game.Frames(10);
            // Win is set directly instead of played for, and two frames are enough for the game to
            // react.
            game.Do(() => TheLevel.Win = true);
            game.Frames(2);
            game.Do(() =>
            {
                Assert.Equal(GameState.GAME_OVER, Engine.GameState);
                Assert.Equal("LevelComplete", GameEngine.MusicCue.Name);
                // scores[0] is the entry this test expects winning level 7 to fill.
                Assert.True(Get<List<float>>(Engine, "scores")[0] > 0);
                Assert.Contains("<MAXLEVEL>7</MAXLEVEL>", File.ReadAllText(@"Content\SaveFile.xml"));
            });
            game.Key("Return");
            Assert.Equal(GameState.PLAYING, game.Do(() => Engine.GameState));
            Assert.Equal(8, game.Do(() => Get<int>(Engine, "currentLevelInt")));
        }

        [Fact]
        public void EveryLevelLoadsAndItsManCanBeLiftedIntoTheUfo()
        {
            for (int n = 1; n <= 31; n++)
            {
                game.Play(n);
                game.Do(() =>
                {
                    Assert.NotNull(TheLevel.Ship);
                    Assert.NotNull(TheMan);
                });
                // In tutorial 3 only the mirror reaches the man at first.
                if (n == 3)
                {
                    continue;
                }
                // Each round aims again at the man's current position; after the first round the
                // button is released and pressed again, because the game reads the pointer only
                // when a button changes.
                for (int i = 0; i < 150 && game.Do(() => Engine.GameState) == GameState.PLAYING; i++)
                {
                    Vec2 p = game.Do(() => Position(TheMan));
                    game.Mouse(p.X, p.Y, i == 0 ? "mousedown 1" : "mouseup 1 mousedown 1");
                    game.Frames(4);
                }
                // The button is let go at 0,0, so the next level starts with it up.
                game.Mouse(0, 0, "mouseup 1");
                // A level whose man does not reach the UFO within 150 rounds fails here, named by
                // its number.
                Assert.True(GameState.GAME_OVER == game.Do(() => Engine.GameState), "level " + n);
            }
        }
    }
}
