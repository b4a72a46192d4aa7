namespace Lifted
{
    /// <summary>
    /// Shared enums used across the game; the order of values follows the order written here.
    /// </summary>
    public static class Enumerations
    {
        /// <summary>
        /// Represents the four possible directions.
        /// </summary>
        public enum Directions { UP, DOWN, LEFT, RIGHT };

        /// <summary>
        /// Represents menu states.
        /// </summary>
        public enum MenuState { START, LOAD, OPTIONS, EXIT, NONE };

        /// <summary>
        /// Represents the three states the man can be in.
        /// </summary>
        public enum ManState { BIG, NORMAL, SMALL };

        public enum ObjectType { UFO, HUMAN, MIRROR, VERT_WALL, HORI_WALL, CORNER, CRATE, TEDDY,
        CAKE, CELERY, FAN, METAL_VWALL, METAL_HWALL, METAL_CORNER, BUTTON };

        /// <summary>
        /// The five states the game can be in.
        /// </summary>
        public enum GameState { INTRO, PLAYING, GAME_OVER, LEVEL_SELECT, OPTIONS };

    }
}
