using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Lifted
{
    public static class Constants
    {
        #region Global and Menu
        //Sound
        public const bool USING_SOUND = true;

        //Math
        public const float PI = (float)Math.PI;
        /// <summary>
        /// Used for right-angle rotations, so changing it alters how objects are turned.
        /// </summary>
        public const float HALF_PI = (float)(Math.PI / 2);
        public const float THREE_HALVES_PI = (float)(3 * Math.PI / 2);

        //Input
        public const Keys QUIT = Keys.Escape; //Not sure if I'll want to keep this
        public const Keys RESTART = Keys.Q; //On both the menu and levels
        //Menu Buttons:
        public const Keys START = Keys.Enter;
        public const Keys RESTART_LEVEL = Keys.R; //Only in the level select screen

        //Player Ship Controls:
        public const Keys DOWN = Keys.Down;
        public const Keys UP = Keys.Up;
        public const Keys RIGHT = Keys.Right;
        public const Keys LEFT = Keys.Left;

        //Rendering
        public const int SCREEN_WIDTH = 1000;
        public const int SCREEN_HEIGHT = 700;

        /// <summary>
        /// With SCREEN_WIDTH 1000 this is 200, and the same value serves both the x and y offsets.
        /// </summary>
        public const int OFFSET = SCREEN_WIDTH / 5; //Value used to calculate the starting point of drawing the level. Starting points are SCREEN_HEGITH/2-OFFSET and SCREEN_WIDTH/2-OFFSET. Might want to only have one OFFSET, since sometimes we had x_offset forced onto y

        //Sleep
        public const float MAX_SLEEP = 50.0f;

        //Level Constants
        public const int NUM_LEVELS = 6;

        //Audio Constants
        public const float MUSIC_VOLUME = 0.5f;
        /// <summary>
        /// Above 1.0, so effects play louder than the music at 0.5.
        /// </summary>
        public const float SFX_VOLUME = 2.0f;

        //Ship Controller factor
        public const float VELOCITY_THRESH = 0.5f; //The threshold of partical velocity we will listen to in pain

        /// <summary>
        /// Multiplies pain intensity into sleep meter loss, so doubling it halves how many hits the
        /// man can take.
        /// </summary>
        public const float PAIN_SCALE = 8.0f; //A constant mapping the intensity of pain to sleep meter level

        public const float SHIP_FORCE = 130; //The force the ship applies to the man

        public const int DISEMBODY_TIME = 100;

        #endregion

        //LEVEL STARTING POINT
        public const int LEVEL_WIDTH = 600;
        public const int LEVEL_HEIGHT = 600;

        //Physics Engine
        public const float GRAVITY = 0.001f;      //Arbitrary right now, can change to make the world feel 'weight-ier'/ 'weight-lesser'

        //Gameplay Constants:
        //General Constants
        public const float WALL_SIZE = 64.0f;   //The size of the walls. Good default width for restitution

        public const int MAIN_MENU_X = 480;
        public const int LEVEL_SELECT_X = 572;
        public const int RESTART_LEVEL_X = 682;
        /// <summary>
        /// The button's right edge: 682 + 123 = 805.
        /// </summary>
        public const int RESTART_LEVEL_X_END = RESTART_LEVEL_X + 123;

        //Beam constants
        public const float BEAM_FORCE = 0.3f;   //The force applied by the beam - so far it's not very strong
        public const float BEAM_LAYERDEPTH = 0.3f;  //The layer at which the beam is drawn on. Should appear under ship but above everything else
        public const int BEAM_WIDTH = 15;       //Hit radius of the beam in pixels (so far just how the circle sensor is drawn)
        /// <summary>
        /// Counted in frames, so the real delay depends on the frame rate.
        /// </summary>
        public const int BEAM_COOLDOWN = 5;     //The downtime in frames of the beam deployments
        public const int MAX_BEAM_SEGMENTS = 100;   //The most segments one beam is cast in, so mirrors facing each other cannot bounce it for ever

        //ParticleGenerator Constants
        public static Color BEAM_COLOR = new Color(.2f, .6f, .6f);
        public const float PARTICLE_DENSITY = 0.3f;  //How much we want our particles to overlap - keep it low for transparency's sake
        /// <summary>
        /// Fixed pool size; the particle pool never grows past it, and once every particle is live
        /// new beam particles are dropped.
        /// </summary>
        public const int MAX_PARTICLES = 1000;       //The size of our particle pool - may want more than 1000 (if our frame rate goes too LOW then the particlegenerator wont have time to draw his particles and so thigns will FALL off - better for the frame rate to be high and deplete the ship's energy faster)
        /// <summary>
        /// Base lifetime; each particle adds 0 to 10 frames, giving 15 to 25.
        /// </summary>
        public const int PARTICLE_LIFE = 15;       //The (Framewise) life of the particles
        public const float PARTICLE_SCALE = 0.2f;

        public const float TOLERANCE = 0.1f; //A tolerance for error margin

        //Level Select dims
        public const float SELECT_BUTTON_SCALE = 0.4f;
        public const float LEVEL_SELECT_BUTTON_SIZE = 64.0f;
        /// <summary>
        /// Thirty entries, six columns by five rows, read in step with LEVEL_SELECT_YS, so both
        /// arrays must stay the same length and order.
        /// </summary>
        public static float[] LEVEL_SELECT_XS = { 152, 292, 432, 572, 712, 852, 152, 292, 432, 572, 712, 852, 152, 292, 432, 572, 712, 852, 152, 292, 432, 572, 712, 852, 152, 292, 432, 572, 712, 852 };
        /// <summary>
        /// Rows 75 pixels apart; index i pairs with LEVEL_SELECT_XS[i].
        /// </summary>
        public static float[] LEVEL_SELECT_YS = { 202, 202, 202, 202, 202, 202, 277, 277, 277, 277, 277, 277, 352, 352, 352, 352, 352, 352, 427, 427, 427, 427, 427, 427, 502, 502, 502, 502, 502, 502 };

        //GameObject Look and Feel
        public const float OBJECT_DAMPING = 0.01f;
        public const float UFO_SCALE = 0.5f;
        public const float MIRROR_SCALE = 0.75f;
        public const float WALL_SCALE = 0.5f;
        public const float CRATE_SCALE = 0.5f;
        public const float MAN_SCALE = 0.5f;
        public const float TEDDY_SCALE = 1.0f;
        public const float CAKE_SCALE = 0.5f;
        public const float CELERY_SCALE = 0.5f;
        public const float FAN_SCALE = 0.5f;
        public const float BUTTON_SCALE = 1.0f;

        /// <summary>
        /// Penetrable walls draw at a higher depth than solid ones, and with back-to-front sorting
        /// that puts them behind.
        /// </summary>
        public const float PENETRABLE_LAYERDEPTH = 0.6f;
        public const float SOLID_LAYERDEPTH = 0.2f;
        //END: General Constants

        //About the world's particular behaviors go to GameObject.cs.

        /*this little chunk of code is here because we are slightly embarrassed at how poorly we planned the loading of our assets ahead of time, 
         * while personally we believe there is an elegant way to load the level backgrounds with relative names, we have not yet figured that out and this will probably be debugged AFTER the design contest, 
         * please forgive us*/
        public const string CAKE_IMAGE = "Contents\\cake";
        public const string CELERY_IMAGE = "Contents\\celery";
        public const string CORNER_IMAGE = "Contents\\corner_tile";
        public const string MIRROR_IMAGE = "Contents\\mirror";
        public const string BEAM_IMAGE = "Contents\\beam_particle";
        public const string TITLE_SCREEN_IMAGE = "Contents\\menu";
        public const string HOUSE_IMAGE = "Contents\\house_background";
        public const string LEVEL_COMPLETE_IMAGE = "Contents\\level_complete_text";

        public const float BUTTON_FORCE = 12f;

        public const float FAN_FORCE = 2.5f;

        public const float FAN_DIST = 200.0f;

        /// <summary>
        /// The leading spaces and the \n set where the text wraps and how it is centred on screen.
        /// </summary>
        public const String objects = "       Try lifting the\nhuman and furniture!";
        public const String walls = "       See the difference\nbetween wood and glass?";
        public const String mirrors = " Use the mirror to\nreflect your beam!";
        public const String items = "Use celery and cake to\nchange the man's size!";
        public const String buttons = "See what happens when\n   you press the button!";
        public const String fans = "       Fans?! Increase his\nsleep meter with a teddy.";

        public static String[] random = {
                                     "All your base are\n belong to Gingo!",
                                     "FenroVan will\n keep you happy!",
                                     "       Abduct the human\nquickly for a higher score!",
                                     "   Help Gingo be the\nking of the Martians!",
                                     "Humans make\n  great slaves!",
                                     "Don't wake up\n    the human!",
                                     "        I can beat up\nQ-bert in one punch!",
                                     "Earth-snails make\n a delightful meal!",
                                     "I love my job!",
                                     "    Where are all\nthe Earth women?",
                                     "The gravity here\n  is ANNOYING.",
                                     "Toothpaste is\n  a novel idea!",
                                     "Nothing can\n stop Gingo!",
                                     "       I don't have\ndepth perception!",
                                     "   Morgan Pike is\nthe Cadillac of Men.",
                                     "       Gingo can do it!\nGingo does everything!",
                                     "     G-I-N-G-O! GINGO\nGINGO GINGO! Wooo!",
                                     " Boy I need a break!\nThis is getting hard!",
                                     "I need a big glass of\n radioactive sludge!",
                                     " If you beat this,\nyou are my hero."
                                     };
    }
}
