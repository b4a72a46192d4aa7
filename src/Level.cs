/*
 * Holds one playable level. The constructor builds a fixed metal border of wall tiles, and
 * level-file entries add floor pieces, ordinary objects, buttons, the Man and the ship with its
 * beam. Each Update steps the Box2D world, updates objects and the sleep meter, destroys bodies
 * queued in ManListener.objectsToRemove, and then handles the man-reset and failure flags that
 * other code raises through public fields. The score comes from elapsed time and accumulated
 * sleep. The static textures and font must be loaded through LoadContent before Draw is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Box2DX.Common;
using Box2DX.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Lifted
{
    public class Level
    {
        bool win;
        int levelNumber;
        World world;
        SleepMeter sleepmeter;
        float total_sleep;
        float score;
        bool no_score;
        public bool ItemEatenFlag, FanHitFlag;
        /// <summary>
        /// Counts down once per Update; a fan hit resets it to DISEMBODY_TIME, and the man is only
        /// rebuilt after waking once it reaches zero or below.
        /// </summary>
        int disembodyCounter;

        public bool ManWokeUpFlag;

        // The beam and the beam controller.
        BeamController beamController;
        Beam beam;

        double timeDisplay;

        // Static, because there is one font for our entire game
        private static SpriteFont font;
        // The background texture for our level.
        private static Texture2D bgTexture, bottomBar, tutorialFrame, tutorialGlow;

        private List<GameObject> floorList, objectList;
        private Man man;
        private GameObject ship;
        private string gingo;

        public bool Win
        {
            get
            {
                return win;
            }
            set
            {
                // Every assignment, including Win = false in the constructor, also stops the beam
                // sound.
                Beam.StopBeamSound();
                this.win = value;
            }
        }

        public GameObject Ship
        {
            get { return ship; }
        }

        public Level(World world)
        {
            // Set our flag as false to begin with.
            FanHitFlag = false;
            ItemEatenFlag = false;
            sleepmeter = new SleepMeter(this);
            Win = false;
            floorList = new List<GameObject> ();
            objectList = new List<GameObject>();
            this.world = world;

            // Tiles are wall texture width times wall_scale; offSet places the corner and side
            // pieces half a tile outside x 200 and x 800.
            float tileSize = GameObject.wall_scale * GameObject.metal_hwall.Width;
            float offSet = 0.5f*tileSize; //the offset from the corner
            //First, we construct the outside wall
            GameObject temp;
            // The bottom corners
            temp = new GameObject("metalcorner", this, new Vec2(200f-offSet, 600), world, false, false, 0);
            floorList.Add(temp);
            temp = new GameObject("metalcorner", this, new Vec2(800f+offSet, 600), world, false, false, Constants.THREE_HALVES_PI);
            floorList.Add(temp);
            // The bottom wall
            for (float i = 200f+offSet; i < 800; i += tileSize)
            {
                temp = new GameObject("metalhoriwall", this, new Vec2(i, 600), world, false, false, 0);
                floorList.Add(temp);
            }
            // This extra tile closes the row at the right corner when 600 is not a multiple of
            // tileSize; when it is, this tile lands on the loop's last one.
            temp = new GameObject("metalhoriwall", this, new Vec2(800f-offSet, 600), world, false, false, 0);
            floorList.Add(temp);

            // The left and right walls
            for (float i = 600f - tileSize; i > 90f; i -= tileSize)
            {
                temp = new GameObject("metalvertwall", this, new Vec2(200f-offSet, i), world, false, false, 0);
                floorList.Add(temp);

                temp = new GameObject("metalvertwall", this, new Vec2(800f+offSet, i), world, false, false, 0);
                floorList.Add(temp);
            }
        }

        public void SetValues(World wo, int number)
        {
            world = wo;
            levelNumber = number;
        }

        public void AddObject(GameObject go)
        {
            objectList.Add(go);
            // Any object whose ToString text is "ufo", in any letter case, also becomes the ship.
            if (go.ToString().ToLower() == "ufo")
            {
                ship = go;
            }
        }

        public void RemoveObject(GameObject go)
        {
            objectList.Remove(go);
        }

        public int GetLevelNum()
        {
            return levelNumber;
        }

        public void SetLevelNum(int num)
        {
            levelNumber = num;
        }

        // This adds objects from reading the level files.
        public void AddObject(string supertype, string type, Vec2 position, bool penetrable, bool lift, float angle)
        {
            // Level files give angles in degrees; for example, 90 becomes about 1.5708 radians.
            angle *= (float)System.Math.PI / 180;
            // FLOOR entries go to floorList, which is drawn and converted by ButtonPressed but not
            // updated each frame; everything else goes to objectList, and "button" builds a
            // Button.
            if(supertype.Equals("FLOOR"))
            {
                floorList.Add(new GameObject(type.ToLower(), this, position, world, lift, penetrable, angle));
            }
            else
            {
                if(type.ToLower().Equals("button"))
                {
                    objectList.Add(new Button("button", this, position, world, lift, penetrable, angle));
                    return;
                }
                objectList.Add(new GameObject(type.ToLower(), this, position, world, lift, penetrable, angle));
            }
        }

        // This is an overloaded method to add special objects
        public void AddObject(string type, Vec2 position)
        {
            // "HUMAN" builds the Man and registers it with the sleep meter; any other type builds
            // a ship plus its beam, replacing any earlier ship reference.
            if(type.Equals("HUMAN"))
            {
                man = new Man(this, position, world, 0.0f);
                objectList.Add(man);
                sleepmeter.Add(man);
                return;
            }
            GameObject temp = new GameObject("ufo", this, position, world, false, false, 0);
            objectList.Add(temp);
            ship = temp;
            // ship must be assigned before this line, because the BeamController takes the Ship
            // property.
            beamController = new BeamController(Ship);
            beam = new Beam(world);
            beam.Controller = beamController;
        }

        //This is used in case the button needs to pressed, turning the 'always wall' into 'windows'
        public void ButtonPressed()
        {
            foreach(GameObject go in floorList)
            {
                go.ConvertWall();
            }
        }

        public void setString(string str)
        {
            gingo = str;
        }

        // Load in the media for our level.
        public static void LoadContent(ContentManager content)
        {
            bgTexture = content.Load<Texture2D>("Content\\LevelArt\\house_background");
            font = content.Load<SpriteFont>("Content\\Fonts\\LiftedFont");
            bottomBar = content.Load<Texture2D>("Content\\LevelArt\\red_bar");
            tutorialFrame = content.Load<Texture2D>("Content\\LevelArt\\tutorial_frame");
            tutorialGlow = content.Load<Texture2D>("Content\\LevelArt\\tutorial_frame_GLOW");

            Beam.LoadContent(content);
        }

        public void AddToSleep(float i)
        {
            total_sleep += i;
            // Sleep can go down but is clamped so it never goes below 0.
            if(total_sleep < 0.0f)
            {
                total_sleep = 0.0f;
            }
        }

        public float GetScore()
        {
            return score;
        }

        // This method updates all of the objects in the level.
        public void Update(GameTime gameTime, double timer)
        {
            // The timer is cut to hundredths and divided by 1000; for example, 12345.678 becomes
            // 1234567 / 100000 = 12.34567.
            timeDisplay = System.Math.Floor(timer*100)/100000;

            if (no_score)
            {
                score = 0.0f;
            }
            else
            {
                // Score is 10000 / (0.8 · time + 1.2 · sleep); for example, time 10 and sleep 0
                // give 1250. When both are 0, the float division gives positive infinity.
                score = ((1.0f / ((float)timeDisplay * 0.8f + total_sleep * 1.2f)) * 10000.0f);
            }

            //We have to update the physics simulation first.
            // The other values are iteration values.
            // NOTE: If the world gets way too many objects, the game will not be able to keep up and it will drag
            //       like crazy.
            world.Step(10.0f, 10, 10);

            //Update each item in the list.
            foreach (GameObject temp in objectList)
            {
                temp.Update();
            }

            sleepmeter.Update();

            // Queued bodies are destroyed here, after the physics step and after the loop over
            // objectList. Each primary body is fetched before its object is removed, and the queue
            // is cleared so that no body is destroyed twice.
            foreach(GameObject go in ManListener.objectsToRemove)
            {
                Body go_body = go.GetPrimaryBody();
                RemoveObject(go);
                world.DestroyBody(go_body);
            }
            ManListener.objectsToRemove.Clear();

            disembodyCounter--;
            // The branches are exclusive and ranked: an eaten item first, then waking once the
            // countdown is over, then a fan hit.
            if(ItemEatenFlag == true)
            {
                // Rebuilds the man at his current position, angle, state and sleep.
                ResetMan(man.GetPrimaryBody().GetPosition().X, man.GetPrimaryBody().GetPosition().Y, man.GetPrimaryBody().GetAngle(), man.State, man.Sleep);
                ItemEatenFlag = false;
            }
            else if(ManWokeUpFlag && disembodyCounter <= 0)
            {
                // Sends the man back to his starting spot with full sleep; no_score is never
                // reset, so the score stays 0 for the rest of this level.
                ResetMan(man.OriginalPosition.X, man.OriginalPosition.Y, 0, Enumerations.ManState.NORMAL, Constants.MAX_SLEEP);
                ManWokeUpFlag = false;
                GameEngine.SoundBank.PlayCue("LevelFail");
                no_score = true;
            }
            else if(FanHitFlag == true)
            {
                // Each hit is handled once; joints break only when no countdown is running.
                // ManWokeUpFlag is set afterwards, so the man is rebuilt once disembodyCounter has
                // run out.
                FanHitFlag = false;
                if(disembodyCounter <= 0)
                {
                    man.DestroyJoints();
                    disembodyCounter = Constants.DISEMBODY_TIME;
                    GameEngine.SoundBank.PlayCue("LevelFail");
                }
                ManWokeUpFlag = true;
            }

            beam.Update();
        }

        // This method removes our man from the game and recreates it.
        public void ResetMan(float x, float y, float angle, Enumerations.ManState state, float sleep)
        {
            // The same Man object is destroyed and recreated rather than replaced, so references
            // to it stay valid; it moves to the end of objectList.
            ItemEatenFlag = false;
            objectList.Remove(man);
            man.DestroyMan();
            man.CreateMan(x, y, angle, state, sleep);
            objectList.Add(man);
        }

        // This is where we draw.
        public void Draw(SpriteBatch spriteBatch)
        {
            // The background starts at x 200, the left edge of the wall border.
            spriteBatch.Draw(bgTexture, new Rectangle(200, 0, Constants.LEVEL_WIDTH, Constants.LEVEL_HEIGHT), null, Color.White, 0.0f, new Vector2(0,0), SpriteEffects.None, 0.9f);
            spriteBatch.Draw(bottomBar, new Vector2(0, Constants.SCREEN_HEIGHT - bottomBar.Height), null, Color.White, 0.0f, new Vector2(0,0), 1.0f, SpriteEffects.None, 0.02f);

            // draw level number
            string levelString = (levelNumber < 1) ? "Tutorial" : "Level " + levelNumber;
            // Using half the measured string size as the origin centres the text on the given
            // point.
            spriteBatch.DrawString(font, levelString, new Vector2(904, 663), Color.LightGoldenrodYellow, 0.0f, font.MeasureString(levelString) / 2, 0.7f, SpriteEffects.None, 0.0f);
            spriteBatch.Draw(tutorialGlow, new Vector2(-10, Constants.SCREEN_HEIGHT - tutorialFrame.Height), null, Color.White, 0.0f, new Vector2(0,0), 1.0f, SpriteEffects.None, 0.01f);

            // Level numbers -5 to 0 pick tutorial glossary texts, and other numbers index
            // Constants.random modulo its length; for example, level 7 with 5 entries uses index
            // 2.
            string glossaryString = levelNumber == -5 ? Constants.objects :
                levelNumber == -4 ? Constants.walls :
                levelNumber == -3 ? Constants.mirrors :
                levelNumber == -2 ? Constants.items :
                levelNumber == -1 ? Constants.buttons :
                levelNumber == 0 ? Constants.fans :
                Constants.random[levelNumber % Constants.random.Count()];
            spriteBatch.DrawString(font, glossaryString, new Vector2(272, 670), Color.Black, 0f, font.MeasureString(glossaryString) / 2, 0.45f, SpriteEffects.None, 0.001f);

            foreach (GameObject temp in objectList)
            {
                temp.Draw(spriteBatch);
            }
            // Draw all the walls.
            foreach (GameObject temp in floorList)
            {
                temp.Draw(spriteBatch);
            }
            // Draw the sleepmeter.

            sleepmeter.Draw(spriteBatch);

            // Splits the time into minutes, seconds and hundredths; for example, 75.42 shows
            // 01:15:42, though float truncation can show one hundredth less.
            int min = (int)timeDisplay / 60;
            int sec = (int)(timeDisplay - (min * 60));
            int hun = (int)((timeDisplay - sec - (min * 60)) * 100);
            string timeString = "   Time\n" + String.Format("{0:00}", min) + ":" + String.Format("{0:00}", sec) + ":" +
                       String.Format("{0:00}", hun);
            spriteBatch.DrawString(font, timeString, new Vector2(900, 45), Color.LightSteelBlue, 0.0f, font.MeasureString(timeString) / 2, 0.5f, SpriteEffects.None, 0.01f);

            // Passes the ship's y position to the beam's Draw, so a ship must have been added
            // before Draw runs.
            beam.Draw(spriteBatch, ship.GetPrimaryBody().GetPosition().Y);
        }
    }
}
