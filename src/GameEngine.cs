/*
 * Runs the game as a state machine over Enumerations.GameState. Update reads GameController input
 * and, per state, moves between the intro menu, a timed options screen, level select, play and the
 * level-complete screen, while Draw renders whichever state is current. Apart from the INTRO set
 * in Initialize, every transition goes through ChangeState, which swaps the music cue and, for
 * PLAYING, rebuilds the physics world from the file picked by currentLevelInt. Progress is the
 * highest beaten level plus a 30-slot score list, saved to XML after each win and read back from
 * the load menu.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Box2DX.Dynamics;
using Box2DX.Collision;
using Box2DX.Common;
using System.Xml;
using System.Threading;


namespace Lifted
{
    public class GameEngine : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;

        private Level currentLevel;
        private GameController gameController;
        private SpriteFont font;
        /// <summary>
        /// Milliseconds spent in the current level, summed from ElapsedGameTime while PLAYING and
        /// passed to Level.Update; set back to 0 on each start, restart or advance, and held at 0
        /// during level select.
        /// </summary>
        private double timer = 0.0;
        /// <summary>
        /// Counts Update calls left on the options screen: ChangeState sets it to 20, each Update
        /// lowers it by one, and the Update that finds it at 0 returns to INTRO, so the screen
        /// lasts 21 updates.
        /// </summary>
        private double weasel_timer = 0.0;

        /// <summary>
        /// Level number in LoadLevel's numbering: 1–6 are the tutorial files, 7–30 the numbered
        /// levels; Initialize replaces this starting value with 1.
        /// </summary>
        private int currentLevelInt = -5;
        /// <summary>
        /// Score slots indexed by a level's GetLevelNum() minus one, so level 7 writes index 0;
        /// Initialize fills 30 zeros before anything indexes it.
        /// </summary>
        private List<float> scores = new List<float>();
        /// <summary>
        /// Sum of every entry in scores, recomputed on each scored win and shown on the
        /// level-complete screen.
        /// </summary>
        private float totalScore = 0;
        /// <summary>
        /// Highest level number finished; starting at 6 counts the tutorials as done, so level 7 is
        /// open. Level select opens levels up to this value plus one.
        /// </summary>
        private int maxLevelBeaten = 6;

        #region MenuBackgrounds
        private static Texture2D introScreen;
        private static Texture2D gameBackground;
        private static Texture2D levelComplete;
        private static Texture2D intro_START;        
        private static Texture2D intro_LOAD;
        private static Texture2D intro_OPTIONS;
        private static Texture2D intro_EXIT;
        private static Texture2D selectBackground;
        private static Texture2D selectLock;
        private static Texture2D selectBox;
        /// <summary>
        /// Allocated in Initialize and filled with six level-select images in LoadContent.
        /// </summary>
        private static Texture2D[] levelTextures;
        private static Texture2D weasel;
        #endregion
        
        /// <summary>
        /// A second ContentManager whose root directory is not set, so every asset path loaded
        /// through it names the Content folder itself.
        /// </summary>
        protected ContentManager content;

        /// <summary>
        /// Replaced by a new Box2D world on every LoadLevel and handed to LevelReader with the
        /// level file.
        /// </summary>
        private World world;

        #region Sound
        /// <summary>
        /// Created in LoadContent; SoundBank supplies every music cue and is given to each world's
        /// contact listener.
        /// </summary>
        public static AudioEngine AudioEngine;
        public static WaveBank WaveBank;
        public static SoundBank SoundBank;
        #endregion

        #region Cue
        /// <summary>
        /// The one music cue in use; transitions stop it immediately and replace it with a fresh
        /// cue. It stays null until the first Update creates the menu cue.
        /// </summary>
        public static Cue MusicCue;
        #endregion

        /// <summary>
        /// Intro background chosen in Draw from MenuState; the options screen reuses whichever one
        /// was chosen last.
        /// </summary>
        private Texture2D menuBG;

        /// <summary>
        /// Highlighted intro entry: Update acts on it when Enter is pressed and Draw picks the
        /// matching background. Nothing in this class assigns it.
        /// </summary>
        public Enumerations.MenuState MenuState;

        private Enumerations.GameState gameState;

        private static GameEngine instance;

        public GameEngine()
        {
            graphics = new GraphicsDeviceManager(this);
            content = new ContentManager(Services);
            Content.RootDirectory = "Content";
        }

        /// <summary>
        /// Creates and caches a GameEngine on first read; the constructor does not store itself
        /// here, so an engine built with new is a different object from the one this returns.
        /// </summary>
        public static GameEngine Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameEngine();
                }
                return instance;
            }
        }


        protected override void Initialize()
        {
                gameState = Enumerations.GameState.INTRO;
                currentLevelInt = 1;
                // The array must exist before base.Initialize, because XNA's base Initialize calls
                // LoadContent, which fills it.
                levelTextures = new Texture2D[6];

                gameController = new GameController(this);

                graphics.PreferredBackBufferWidth = Constants.SCREEN_WIDTH;
                graphics.PreferredBackBufferHeight = Constants.SCREEN_HEIGHT;
                graphics.ApplyChanges();

                // Thirty zeros give every index written by Update and LoadGame a slot; LoadGame
                // only overwrites entries and never adds them.
                for (int i = 0; i < 30; i++ )
                {
                    scores.Insert(i, 0);
                }

                IsMouseVisible = true;
                base.Initialize();
        }
        /// <summary>
        /// Saves the game to the save file (an xml file)
        /// </summary>
        public void SaveGame()
        {
            // Output layout is SAVE holding MAXLEVEL, then SCORELIST with one LEVEL per score
            // slot, each holding INDEX before SCORE; LoadGame depends on that child order.
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Indent = true;

            settings.OmitXmlDeclaration = true;

            settings.NewLineOnAttributes = true;

            // This relative path is the same file LoadGame opens through Content.RootDirectory,
            // which the constructor sets to Content; each save replaces the file.
            XmlWriter xmlWriter = XmlWriter.Create(@"Content\SaveFile.xml", settings);

            xmlWriter.WriteStartElement("SAVE");

            xmlWriter.WriteElementString("MAXLEVEL", maxLevelBeaten.ToString());

            xmlWriter.WriteStartElement("SCORELIST");

            int i = 0;

            // Every slot is written, zeros included, with i matching its position in the list.
            foreach (float score in scores)
            {
                xmlWriter.WriteStartElement("LEVEL");
                xmlWriter.WriteElementString("INDEX", i.ToString());
                xmlWriter.WriteElementString("SCORE", score.ToString());
                xmlWriter.WriteEndElement();
                i++;
            }

            xmlWriter.WriteEndElement();

            xmlWriter.WriteEndElement();

            xmlWriter.Close();
        }
        /// <summary>
        /// Loads the game from the save file, if it fails (i.e. file couldnt be found) it 
        /// unlocks all of the levels
        /// </summary>
        public void LoadGame()
        {
            // Any failure, such as a missing file, a non-numeric value or an INDEX beyond the 30
            // slots, lands in the catch, which only resets maxLevelBeaten to 6; scores read before
            // the failure stay in place.
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings();

                /* Ignores the root element: allows for a document with multiple top-level elements */
                settings.ConformanceLevel = ConformanceLevel.Fragment;

                /* ignores white spaces in the document */
                settings.IgnoreWhitespace = true;

                /* ignores any comments in the doc */
                settings.IgnoreComments = true;

                /* format the string to define the correct directory for addressing */
                using XmlReader xmlReader = XmlReader.Create(Content.RootDirectory + @"\SaveFile.xml",
                          settings);

                // Only non-empty start elements named MAXLEVEL or LEVEL are acted on; SAVE and
                // SCORELIST are stepped over, and INDEX and SCORE are consumed inside the LEVEL
                // branch.
                while (xmlReader.Read())
                {
                    if (xmlReader.IsStartElement())
                    {
                        if (!xmlReader.IsEmptyElement)
                        {
                            string element = xmlReader.Name;

                            if (element.Equals("MAXLEVEL"))
                            {
                                // Steps onto the text inside MAXLEVEL so ReadString returns the
                                // number.
                                xmlReader.Read();

                                maxLevelBeaten = Convert.ToInt32(xmlReader.ReadString());

                            }
                            else
                            {
                                if (element.Equals("LEVEL"))
                                {
                                    // Moves onto INDEX; after ReadString takes its text, the next
                                    // Read reaches SCORE. Example: LEVEL holding INDEX 2 and SCORE
                                    // 450 sets scores[2] to 450.
                                    xmlReader.Read();

                                    int levelIndex = Convert.ToInt32(xmlReader.ReadString());

                                    xmlReader.Read();

                                    scores[levelIndex] = (float)Convert.ToDouble(xmlReader.ReadString());
                                }

                            }
                        }
                    }
                }
                xmlReader.Close();
            }
            catch
            {
                maxLevelBeaten = 6;
            }
        }

        public void LoadLevel(int level)
        {
            //WORLD STUFF
            AABB worldAABB;
            // World bounds run from (-200,-200) to (2000,1400); gravity acts along y only, and the
            // false argument turns off body sleeping.
            worldAABB = new AABB();
            worldAABB.LowerBound = new Vec2(-200.0f, -200.0f);
            worldAABB.UpperBound = new Vec2(2000.0f, 1400.0f);

            //create world
            world = new World(worldAABB, new Vec2(0.0f, Constants.GRAVITY), false);

            // Each new world gets its own listener, built with the sound bank, for its contacts.
            ManListener manListener = new ManListener(SoundBank);
            world.SetContactListener(manListener);

            // Numbers 1–6 read tut1–tut6 in order; 7–30 map to files whose names do not follow the
            // number, e.g. 8 reads lvl23.xml; any other number, such as 0 or 31, reads
            // lvltest.xml.
            switch (level)
            {
                //Levels
                case 1: currentLevel = LevelReader.Read(@"Levels\tut1.xml", world);
                    break;
                case 2: currentLevel = LevelReader.Read(@"Levels\tut2.xml", world);
                    break;
                case 3: currentLevel = LevelReader.Read(@"Levels\tut3.xml", world);
                    break;
                case 4: currentLevel = LevelReader.Read(@"Levels\tut4.xml", world);
                    break;
                case 5: currentLevel = LevelReader.Read(@"Levels\tut5.xml", world);
                    break;
                case 6: currentLevel = LevelReader.Read(@"Levels\tut6.xml", world);
                    break;
                case 7: currentLevel = LevelReader.Read(@"Levels\lvl1.xml", world);
                    break;
                case 8: currentLevel = LevelReader.Read(@"Levels\lvl23.xml", world);
                    break;
                case 9: currentLevel = LevelReader.Read(@"Levels\lvl7.xml", world);
                    break;
                case 10: currentLevel = LevelReader.Read(@"Levels\lvl2.xml", world);
                    break;
                case 11: currentLevel = LevelReader.Read(@"Levels\lvl3.xml", world);
                    break;
                case 12: currentLevel = LevelReader.Read(@"Levels\lvl24.xml", world);
                    break;
                case 13: currentLevel = LevelReader.Read(@"Levels\lvl6.xml", world);
                    break;
                case 14: currentLevel = LevelReader.Read(@"Levels\lvl12.xml", world);
                    break;
                case 15: currentLevel = LevelReader.Read(@"Levels\lvl4.xml", world);
                    break;
                case 16: currentLevel = LevelReader.Read(@"Levels\lvl21.xml", world);
                    break;
                case 17: currentLevel = LevelReader.Read(@"Levels\lvl5.xml", world);
                    break;
                case 18: currentLevel = LevelReader.Read(@"Levels\lvl14.xml", world);
                    break;
                case 19: currentLevel = LevelReader.Read(@"Levels\lvl8.xml", world);
                    break;
                case 20: currentLevel = LevelReader.Read(@"Levels\lvl17.xml", world);
                    break;
                case 21: currentLevel = LevelReader.Read(@"Levels\lvl9.xml", world);
                    break;
                case 22: currentLevel = LevelReader.Read(@"Levels\lvl20.xml", world);
                    break;
                case 23: currentLevel = LevelReader.Read(@"Levels\lvl11.xml", world);
                    break;
                case 24: currentLevel = LevelReader.Read(@"Levels\lvl19.xml", world);
                    break;
                case 25: currentLevel = LevelReader.Read(@"Levels\lvl10.xml", world);
                    break;
                case 26: currentLevel = LevelReader.Read(@"Levels\lvl13.xml", world);
                    break;
                case 27: currentLevel = LevelReader.Read(@"Levels\lvl22.xml", world);
                    break;
                case 28: currentLevel = LevelReader.Read(@"Levels\lvl18.xml", world);
                    break;
                case 29: currentLevel = LevelReader.Read(@"Levels\lvl15.xml", world);
                    break;
                case 30: currentLevel = LevelReader.Read(@"Levels\lvl16.xml", world);
                    break;
                default:
                    currentLevel = LevelReader.Read(@"Levels\lvltest.xml", world);
                    break;
            }
        }

        
         /// <summary>
        /// Load content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            

            // Every path starts with Content because the content manager's root is empty.
            gameBackground = content.Load<Texture2D>(@"Content\LevelArt\BIG_level_background");

            //menu backgrounds
            introScreen = content.Load<Texture2D>(@"Content\Menus\menu");
            levelComplete = content.Load<Texture2D>(@"Content\level_complete_text");
            intro_EXIT = content.Load<Texture2D>(@"Content\Menus\titlescreen_EXIT");
            intro_LOAD = content.Load<Texture2D>(@"Content\Menus\titlescreen_LOAD");
            intro_OPTIONS = content.Load<Texture2D>(@"Content\Menus\titlescreen_OPTIONS");
            intro_START = content.Load<Texture2D>(@"Content\Menus\titlescreen_START");

            selectBackground = content.Load<Texture2D>(@"Content\Menus\level_select_background");
            selectBox = content.Load<Texture2D>(@"Content\Menus\level_select_redbox");
            selectLock = content.Load<Texture2D>(@"Content\Menus\level_select_lock");

            font = content.Load<SpriteFont>(@"Content\Fonts\LiftedFont");
            weasel = content.Load<Texture2D>(@"Content\weasel");

            // Files level_select_1 to level_select_6 go into slots 0–5.
            for (int i = 1; i <= 6; i++)
            {
                levelTextures[i - 1] = content.Load<Texture2D>(@"Content\Menus\level_select_"+i);
            }

            //sets up sounds
            AudioEngine = new AudioEngine(@"Content\Sounds\LiftedGrooves.xgs");
            WaveBank = new WaveBank(AudioEngine, @"Content\Sounds\Wave Bank.xwb");
            SoundBank = new SoundBank(AudioEngine, @"Content\Sounds\Sound Bank.xsb");

            // Only the Music and Fail categories take volumes from Constants; other categories
            // keep the levels the audio project gives them.
            AudioEngine.GetCategory("Music").SetVolume(Constants.MUSIC_VOLUME);
            AudioEngine.GetCategory("Fail").SetVolume(Constants.SFX_VOLUME);

            // Loads the static textures; SleepMeter reads GameObject's meter textures in its
            // constructor, so this must run before any level is built.
            Level.LoadContent(content);
            GameObject.LoadContent(content);
        }

        /// <summary>
        /// Unload content.
        /// </summary>
        protected override void UnloadContent()
        {
        }
        
        /// <summary>
        /// Stops the beam sound, does the setup for the new state, and assigns gameState last so
        /// the INTRO branch can still check the state being left.
        /// </summary>
        public void ChangeState(Enumerations.GameState newGameState)
        {
            Beam.StopBeamSound();

            switch (newGameState)
            {
                case Enumerations.GameState.PLAYING:

                    // Loads whatever currentLevelInt holds now, so callers set it first.
                    LoadLevel(currentLevelInt);
          
                    // MusicCue must be non-null here; Update creates it before any transition can
                    // run.
                    MusicCue.Stop(AudioStopOptions.Immediate);
                    MusicCue = SoundBank.GetCue("LevelPlay");
                    MusicCue.Play();

                    break;
                case Enumerations.GameState.INTRO:

                    // Returning from OPTIONS keeps the menu music playing, since the OPTIONS
                    // branch never changes the cue.
                    if (gameState != Enumerations.GameState.OPTIONS)
                    {
                    MusicCue.Stop(AudioStopOptions.Immediate);
                    MusicCue = SoundBank.GetCue("MenuScreen");
                    MusicCue.Play();
                    }
                    break;
                case Enumerations.GameState.LEVEL_SELECT:
                    // Blocks the game thread for 400 ms before the level-select music starts.
                    Thread.Sleep(400);

                    MusicCue.Stop(AudioStopOptions.Immediate);
                    MusicCue = SoundBank.GetCue("LevelSelect");
                    MusicCue.Play();
                    break;
                case Enumerations.GameState.GAME_OVER:

                    // Raises the record only when the finished level is past it: finishing 12 with
                    // 10 stored sets 12, while replaying 8 leaves it.
                    if (currentLevelInt > maxLevelBeaten)
                    {
                        maxLevelBeaten = currentLevelInt;
                    }
                    
                    MusicCue.Stop(AudioStopOptions.Immediate);
                    MusicCue = SoundBank.GetCue("LevelComplete");
                    MusicCue.Play();
                    break;
                case Enumerations.GameState.OPTIONS:
                    // Starts the options countdown that Update runs down one per call.
                    weasel_timer = 20;
                    break;
            }
            gameState = newGameState;
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            #region Handle Input

            // Input is read first so every check below sees this frame's flags.
            gameController.ReceiveInput();

                // Creates the menu cue on the first frame so the ChangeState branches that stop
                // MusicCue never meet null.
                if (MusicCue == null)
                {
                    MusicCue = SoundBank.GetCue("MenuScreen");
                    MusicCue.Play();
                }

                // Quit takes priority over Restart; Restart returns to the intro from any state.
                if (gameController.Quit)
                {
                    this.Exit();
                }
                else if (gameController.Restart)
                {
                    ChangeState(Enumerations.GameState.INTRO);
                }
            #endregion


                switch (gameState)
                {
                    case Enumerations.GameState.INTRO:
                        {
                            //if enter is pressed then the menu state determines where the player goes
                            if (gameController.Enter)
                            {
                                // Enter starts, loads, shows options or exits depending on the
                                // highlighted entry.
                                switch (MenuState)
                                {
                                    case Enumerations.MenuState.START:
                                        {
                                            // Enter is cleared so the same press is not read again
                                            // in the new state, and the level is set to 1 before
                                            // ChangeState loads it.
                                            gameController.Enter = false;
                                            currentLevelInt = 1;
                                            timer = 0;
                                            ChangeState(Enumerations.GameState.PLAYING);
                                            gameController.LevelSelected = 1;
                                            break;
                                        }
                                    case Enumerations.MenuState.LOAD:
                                        {
                                            // The save is read before switching so level select
                                            // already shows the loaded unlocks.
                                            LoadGame();
                                            gameController.Enter = false;
                                            ChangeState(Enumerations.GameState.LEVEL_SELECT);
                                            gameController.LevelSelected = 1;
                                            break;
                                        }
                                    case Enumerations.MenuState.OPTIONS:
                                        {
                                            ChangeState(Enumerations.GameState.OPTIONS);
                                            break;
                                        }
                                    case Enumerations.MenuState.EXIT:
                                        {
                                            this.Exit();
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                    // Stays on the options screen until weasel_timer reaches 0, then goes back to
                    // the intro.
                    case Enumerations.GameState.OPTIONS:
                        {
                            //stops options game state once the timer reaches 0
                            if (weasel_timer > 0)
                            {
                                weasel_timer--;
                            }
                            else
                            {
                                ChangeState(Enumerations.GameState.INTRO);
                            }
                            break;
                        }
                    case Enumerations.GameState.LEVEL_SELECT:
                        {
                            timer = 0;
                            if (gameController.LevelClicked)
                            {
                                // Tutorials are always open; any other level opens once the one
                                // before it is beaten. With maxLevelBeaten 9, levels 1–10 start
                                // and clicking 11 does nothing.
                                if ((gameController.LevelSelected <= maxLevelBeaten + 1) || (gameController.LevelSelected < 7))
                                {
                                    currentLevelInt = gameController.LevelSelected;
                                    ChangeState(Enumerations.GameState.PLAYING);
                                }
                            }
                            break;
                        }
                    case Enumerations.GameState.PLAYING:
                        {
                            timer += gameTime.ElapsedGameTime.TotalMilliseconds;
                            // The level receives both the frame time and the running total in
                            // milliseconds.
                            currentLevel.Update(gameTime, timer);

                            // ChangeState to GAME_OVER runs before SaveGame so the raised
                            // maxLevelBeaten is what gets written; the rest of this case still
                            // runs for the frame.
                            if (currentLevel.Win)
                            {
                                ChangeState(Enumerations.GameState.GAME_OVER);
                                // Tutorials have a level number of 0 or below (currentLevelInt -
                                // 6, set in Draw) and store no score; level 9 has number 3 and
                                // writes scores[2]. totalScore is then summed over all 30 slots.
                                if (currentLevel.GetLevelNum() > 0)
                                {
                                    totalScore = 0;
                                    scores[currentLevel.GetLevelNum() - 1] = currentLevel.GetScore();
                                    foreach (float score in scores)
                                    {
                                        totalScore += score;
                                    }
                                }
                                // Saved after every win, tutorials included.
                                SaveGame();
                            }

                            // The in-level menu choice: INTRO quits to the menu, LEVEL_SELECT
                            // opens level select, and any other value does nothing here.
                            switch (gameController.SelectedState)
                            {
                                //quit
                                case Enumerations.GameState.INTRO:
                                    {
                                        ChangeState(Enumerations.GameState.INTRO);
                                        break;
                                    }
                                //level select
                                case Enumerations.GameState.LEVEL_SELECT:
                                    {
                                        ChangeState(Enumerations.GameState.LEVEL_SELECT);                            
                                        break;
                                    }

                            }

                            //restart
                            if (gameController.RestartLevel)
                            {
                                // ChangeState(PLAYING) calls LoadLevel as well, so the level is
                                // read again there; SelectedState and timer go back to their
                                // playing values.
                                LoadLevel(currentLevelInt);
                                ChangeState(Enumerations.GameState.PLAYING);
                                gameController.SelectedState = Enumerations.GameState.PLAYING;
                                timer = 0;
                            }
                            break;
                        }
                    case Enumerations.GameState.GAME_OVER:
                        {
                            //continue to the next level
                            if (gameController.Enter)
                            {
                                // Below 30, ChangeState(PLAYING) first reloads the finished level,
                                // then the increment and LoadLevel replace it with the next, e.g.
                                // 7 becomes 8 and reads lvl23.xml. After level 30, Enter goes to
                                // level select.
                                if (currentLevelInt < 30)
                                {
                                    ChangeState(Enumerations.GameState.PLAYING);
                                    currentLevelInt++;
                                    LoadLevel(currentLevelInt);
                                    timer = 0;
                                }
                                else
                                {
                                    ChangeState(Enumerations.GameState.LEVEL_SELECT);
                                }
                            }
                            else
                            {
                                // Without Enter, the same menu choices as in play apply, and
                                // RestartLevel replays the finished level.
                                switch (gameController.SelectedState)
                                {
                                    //quit
                                    case Enumerations.GameState.INTRO:
                                        {
                                            ChangeState(Enumerations.GameState.INTRO);
                                            break;
                                        }
                                    //level select
                                    case Enumerations.GameState.LEVEL_SELECT:
                                        {
                                            ChangeState(Enumerations.GameState.LEVEL_SELECT);
                                            break;
                                        }
                                    //replay
                                    default:
                                        {
                                            if (gameController.RestartLevel)
                                            {
                                                LoadLevel(currentLevelInt);
                                                ChangeState(Enumerations.GameState.PLAYING);
                                                timer = 0;
                                            }
                                            break;
                                        }
                                }
                            }
                            break;
                        }
                }           
            base.Update(gameTime);
        }


        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Clears to black, then draws everything for the current state in one sprite batch.
            this.GraphicsDevice.Clear(Color.Black);

            // BackToFront draws higher layerDepth first, so backgrounds at 1 sit behind sprites
            // and text at 0.
            spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend);
            switch (gameState)
            {
                case Enumerations.GameState.INTRO:
                    {
                        //which background to draw depends on where the player is in the menu
                        switch (MenuState)
                        {
                            case Enumerations.MenuState.START:
                                {
                                    menuBG = intro_START;
                                    break;
                                }
                            case Enumerations.MenuState.LOAD:
                                {
                                    menuBG = intro_LOAD;
                                    break;
                                }
                            case Enumerations.MenuState.OPTIONS:
                                {
                                    menuBG = intro_OPTIONS;
                                    break;
                                }
                            case Enumerations.MenuState.EXIT:
                                {
                                    menuBG = intro_EXIT;
                                    break;
                                }

                        }
                        // The chosen background is drawn at its own size, 50 pixels down from the
                        // top.
                        spriteBatch.Draw(menuBG, new Rectangle(0, 50, menuBG.Width, menuBG.Height), null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1f);
                        break;
                    }
                case Enumerations.GameState.OPTIONS:
                    {
                        // Shows the last intro background, with the weasel centred on screen by an
                        // origin of half its size and the text centred at (500, 680).
                        spriteBatch.Draw(menuBG, new Rectangle(0, 50, menuBG.Width, menuBG.Height), null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1f);
                        //weasel!!
                        spriteBatch.Draw(weasel, new Vector2(Constants.SCREEN_WIDTH, Constants.SCREEN_HEIGHT) / 2, null,
                            Color.White, 0, new Vector2(weasel.Width, weasel.Height) / 2, 1,
                            SpriteEffects.None, 0.1f);
                        spriteBatch.DrawString(font, "NO OPTIONS!", new Vector2(500, 680),
                            Color.White, 0, font.MeasureString("NO OPTIONS!") / 2, 0.6f,
                            SpriteEffects.None, 0.5f);
                        break;
                    }
                case Enumerations.GameState.LEVEL_SELECT:
                    {
                        spriteBatch.Draw(selectBackground, new Rectangle(0, 50, selectBackground.Width, selectBackground.Height), null, Color.White, 0f, new Vector2(0, 0), SpriteEffects.None, 1f);

                        // Five rows of six boxes cover levels 1–30: level = i*6 + j + 1, with the
                        // box at (120 + 140j, 170 + 75i). Example: i=1, j=2 gives level 9 at (400,
                        // 245).
                        for (int i = 0; i < 5; i++)
                        {
                            for (int j = 0; j < 6; j++)
                            {
                                int level = i * 6 + j + 1;

                                spriteBatch.Draw(selectBox, new Vector2(120 + j * 140, 170 + i * 75), null, Color.White,
                                    0f, new Vector2(0, 0), Constants.SELECT_BUTTON_SCALE, SpriteEffects.None, 0.1f);
                                if (level <= 6)
                                {
                                    // Labels are centred on the box's scaled middle; tutorials
                                    // show T1 to T6.
                                    spriteBatch.DrawString(font, "T" + level, new Vector2(120 + j * 140, 170 + i * 75) + new Vector2(selectBox.Width, selectBox.Height) / 2 * Constants.SELECT_BUTTON_SCALE, Color.White,
                                        0, font.MeasureString("T" + level) / 2, 0.6f, SpriteEffects.None, 0);
                                }
                                else if (level <= maxLevelBeaten + 1)
                                {
                                    // Open levels past the tutorials show their number minus 6, so
                                    // level 9 reads 3; this uses the same unlock rule as Update.
                                    spriteBatch.DrawString(font, "" + (level - 6), new Vector2(120 + j * 140, 170 + i * 75) + new Vector2(selectBox.Width, selectBox.Height) / 2 * Constants.SELECT_BUTTON_SCALE, Color.White,
                                        0, font.MeasureString("" + (level - 6)) / 2, 0.6f, SpriteEffects.None, 0);
                                }
                                else
                                {
                                    // Locked boxes get a lock shifted 13 right and 5 down, scaled
                                    // to 0.8 and layered just in front of the box.
                                    spriteBatch.Draw(selectLock, new Vector2(133 + j * 140, 175 + i * 75), null, Color.White,
                                        0f, new Vector2(0, 0), 0.8f, SpriteEffects.None, 0.09f);
                                }
                            }
                        }

                        break;
                    }
                case Enumerations.GameState.PLAYING:
                    {
                        spriteBatch.Draw(gameBackground, new Rectangle(0, 0, Constants.SCREEN_WIDTH, Constants.SCREEN_HEIGHT), null, Color.White,
                                    0f, new Vector2(0, 0), SpriteEffects.None, 1f);
                        
                        currentLevel.Draw(spriteBatch);                    
                        break;
                    }
                case Enumerations.GameState.GAME_OVER:
                    {
                        spriteBatch.Draw(gameBackground, new Rectangle(0, 0, Constants.SCREEN_WIDTH, Constants.SCREEN_HEIGHT), null, Color.White,
                                    0f, new Vector2(0, 0), SpriteEffects.None, 1f);
                    
                        // The finished level stays drawn under the completion overlay.
                        currentLevel.Draw(spriteBatch);

                        spriteBatch.Draw(levelComplete, new Vector2(150, 140), null, Color.White,
                                    0f, new Vector2(0, 0), 1f, SpriteEffects.None, 0);

                        string continueString = "Press enter to continue.";
                        
                       spriteBatch.DrawString(font, continueString, new Vector2(500, 260), Color.Black,
                            0, font.MeasureString(continueString) / 2, 0.4f, SpriteEffects.None, 0);

                       string score;

                       // Scores appear only after non-tutorial levels, and the casts drop
                       // fractions.
                       if (currentLevelInt > 6)
                       {                          
                           score = "Level Score: " + (int)currentLevel.GetScore();
                           spriteBatch.DrawString(font, score, new Vector2(500, 320), Color.DarkSlateGray,
                           0, font.MeasureString(score) / 2, 1f, SpriteEffects.None, 0);
                           score = "Total Score: " + (int)totalScore;
                           spriteBatch.DrawString(font, score, new Vector2(500, 400), Color.DarkSlateGray,
                           0, font.MeasureString(score) / 2, 1f, SpriteEffects.None, 0);
                       }
                        
                        break;
                    }
            }

            // Keeps the level's number at currentLevelInt - 6 every frame (level 7 gives 1,
            // tutorials 0 or below), which the win handling in Update uses to pick a score slot.
            if (currentLevel != null)
            {
                currentLevel.SetLevelNum(currentLevelInt - 6);
            }
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Read-only; state changes go through ChangeState.
        /// </summary>
        public Enumerations.GameState GameState
        {
            get { return gameState; }
        }

    }
}
