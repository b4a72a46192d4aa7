/*
 * Polls the keyboard and mouse once for each ReceiveInput call and turns them into held-key flags,
 * a clicked level number, a game-state choice from the bottom bar, and a menu state. The menu
 * state cycles with the arrow keys or is set by clicking fixed hotspots. On the intro screen a
 * click is acted on when the button is released, by calling back into GameEngine to change state,
 * load or exit. SelectLevel, MenuMouseSelection and PrintMouseCoords read the mouse state saved by
 * the last ReceiveInput, so they give fresh results only after it has run.
 */
using System;
using Box2DX.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Linq;

namespace Lifted
{
    /**
    * This is the Game Controller class, it takes in player input and moves stuff around.
    */
    public class GameController
    {
        /// <summary>
        /// A level button is hit when the click is within 32 of its centre on both axes, a 64-wide
        /// square.
        /// </summary>
        private const float halfButtonSize = 32;

        private MouseState mouse;
        private KeyboardState keyState;
        private GameEngine gameEngine;
        private bool enterPressed; //if the key was pressed
        private bool restartPressed; //if the key was pressed
        private bool mouseRestartLevel;
        private bool keyRestartLevel;
        private bool quitPressed; //if the key was pressed
        private Enumerations.MenuState state;
        private bool downPressed;
        private bool upPressed;

        private Enumerations.GameState gameState;

        /// <summary>
        /// Records that the button was held on an earlier intro frame, so that the release can
        /// trigger the chosen menu action.
        /// </summary>
        private bool mouseClicked;

        /// <summary>
        /// Overwritten on every ReceiveInput: 1 to 30 while a level button is being clicked,
        /// otherwise -1.
        /// </summary>
        public int LevelSelected;
        public bool LevelClicked;

        public GameController(GameEngine ge)
        {
            gameEngine = ge;

            //The starting state for the menu.
            state = Enumerations.MenuState.START;

            LevelSelected = 1;

            gameState = Enumerations.GameState.PLAYING;
        }

        // Used to access the coordinates of the mouse (to find hotspots in menus)
        public void PrintMouseCoords()
        {
            if(mouse.LeftButton == ButtonState.Pressed)
                Console.WriteLine(mouse.X + ", " + mouse.Y);
        }

        public int SelectLevel()
        {
            // Checks the 30 entries of LEVEL_SELECT_XS/YS in order and returns the first hit as a
            // 1-based number; for example, a click on index 4 returns 5.
            for (int i = 0; i < 30; i++)
            {
                if (mouse.LeftButton == ButtonState.Pressed &&
                    System.Math.Abs(mouse.X - Constants.LEVEL_SELECT_XS[i]) <= halfButtonSize &&
                    System.Math.Abs(mouse.Y - Constants.LEVEL_SELECT_YS[i]) <= halfButtonSize)
                {
                    LevelClicked = true;
                    return i+1;
                }
            }
            LevelClicked = false;
            return -1;
        }

    public Enumerations.MenuState MenuMouseSelection()
        {
            // Hot spots for Start Menu
            float x = mouse.X, y = mouse.Y;

            // The rectangles are checked from top to bottom and overlap in y; a click at y 470
            // inside both x ranges falls in both OPTIONS and EXIT, and OPTIONS wins because it is
            // tested first.
            if ( 567 <= x && x <= 833 && 295 <= y && y <= 358)
            {
                return Enumerations.MenuState.START;
            }
            if ( 559 <= x && x <= 841 && 365 <= y && y <= 416)
            {
                return Enumerations.MenuState.LOAD;
            }
            if (563 <= x && x <= 837 && 419 <= y && y <= 474)
            {
                return Enumerations.MenuState.OPTIONS;
            }
            if (568 <= x && x <= 848 && 468 <= y && y <= 536)
            {
                return Enumerations.MenuState.EXIT;
            }
            return Enumerations.MenuState.NONE;
        }

        // This method receives input from the mouse and the keyboard.
        public void ReceiveInput()
        {
            // Both states are read once here, so every check below sees the same snapshot.
            keyState = Keyboard.GetState();
            mouse = Mouse.GetState();

            // Done beaming; stop sound
            if (mouse.LeftButton != ButtonState.Pressed)
            {
                Beam.StopBeamSound();
            }

            // Check selections in hotspot bar at bottom of the game screen.
            if ( 620 <= mouse.Y && mouse.Y <= Constants.SCREEN_HEIGHT && mouse.X >= Constants.MAIN_MENU_X && mouse.LeftButton == ButtonState.Pressed)
            {
                if (mouse.X <= Constants.LEVEL_SELECT_X)
                    gameState = Enumerations.GameState.INTRO;
                else if (mouse.X <= Constants.RESTART_LEVEL_X)
                    gameState = Enumerations.GameState.LEVEL_SELECT;
                else if (mouse.X <= Constants.RESTART_LEVEL_X_END)
                    mouseRestartLevel = true;
            }
            else
            {
                // Any frame without a click in the bar returns gameState to PLAYING and clears the
                // mouse restart, so these last only while the button is held.
                gameState = Enumerations.GameState.PLAYING;
                mouseRestartLevel = false;
            }


            LevelSelected = SelectLevel();

            // Each key flag follows whether its key is held this frame; Enter can also be set from
            // outside through the Enter property.
            if(keyState.IsKeyDown(Keys.Enter))
            {
                enterPressed = true;
            }
            if(keyState.IsKeyUp(Keys.Enter))
            {
                enterPressed = false;
            }
            if(keyState.IsKeyDown(Keys.Q))
            {
                restartPressed = true;
            }
            if(keyState.IsKeyUp(Keys.Q))
            {
                restartPressed = false;
            }
            if(keyState.IsKeyDown(Keys.Escape))
            {
                quitPressed = true;
            }
            if(keyState.IsKeyUp(Keys.Escape))
            {
                quitPressed = false;
            }
            if (keyState.IsKeyDown(Keys.R))
            {
                keyRestartLevel = true;
            }
            if (keyState.IsKeyUp(Keys.R))
            {
                keyRestartLevel = false;
            }

            //Down
            if(keyState.IsKeyDown(Keys.Down))
            {
                downPressed = true;
            }
            // Acts on release, so each press moves the menu exactly once; (int)state + 1 modulo 4
            // wraps 3 back to 0.
            if(keyState.IsKeyUp(Keys.Down) && downPressed == true)
            {
                downPressed = false;
                state = (Enumerations.MenuState)(((int)state + 1) % 4);
                //Should only do this if we're in the level select menu.
                if(LevelSelected == 0)
                    LevelSelected = 6;
            }

            //Up
            if(keyState.IsKeyDown(Keys.Up))
            {
                upPressed = true;
            }
            if(keyState.IsKeyUp(Keys.Up) && upPressed == true)
            {
                upPressed = false;
                // Up mirrors Down: from START it wraps to EXIT, otherwise it steps one back.
                if(state == Enumerations.MenuState.START)
                {
                    state = Enumerations.MenuState.EXIT;
                }
                else
                {
                    state -= 1;
                }
            }

            // Send the currrent state back to the main Game engine.
            if (gameEngine.GameState == Enumerations.GameState.INTRO)
            {
                // While the button is held, the hovered hotspot (possibly NONE) becomes the state;
                // on release, that state picks the action, so releasing with state NONE does
                // nothing.
                Enumerations.MenuState selection = MenuMouseSelection();
                if (mouse.LeftButton == ButtonState.Pressed)
                {
                    mouseClicked = true;
                    state = selection;
                }
                else
                {
                    if (mouseClicked)
                    {
                        if (state == Enumerations.MenuState.START)
                        {
                            gameEngine.ChangeState(Enumerations.GameState.PLAYING);
                        }
                        else if (state == Enumerations.MenuState.EXIT)
                        {
                            gameEngine.Exit();
                        }
                        else if (state == Enumerations.MenuState.OPTIONS)
                        {
                            gameEngine.ChangeState(Enumerations.GameState.OPTIONS);
                        }
                        else if (state == Enumerations.MenuState.LOAD)
                        {
                            gameEngine.LoadGame();
                            gameEngine.ChangeState(Enumerations.GameState.LEVEL_SELECT);
                        }
                    }
                    // Cleared on every frame without the button held, so each click fires its
                    // action only once.
                    mouseClicked = false;
                }
            }

            // NONE is never passed on, so the engine keeps the last real menu selection.
            if (state != Enumerations.MenuState.NONE)
                gameEngine.MenuState = state;
        }

        public Enumerations.GameState SelectedState { get { return gameState; } set { gameState = value; } }

        // This is an accessor for the enter key.
        public bool Enter
        {
            get
            {
                return enterPressed;
            }
            set
            {
                enterPressed = value;
            }
        }

        public bool Restart
        {
            get
            {
                return restartPressed;
            }
        }

        public bool Quit
        {
            get
            {
                return quitPressed;
            }
        }

        public bool RestartLevel
        {
            get
            {
                // Restart is requested either by holding R or by holding the mouse on the bar's
                // restart zone.
                return keyRestartLevel || mouseRestartLevel;
            }
        }
        // Simple accessor method.
        public Enumerations.MenuState MenuState
        {
            get
            {
                return state;
            }
        }
    }
}
