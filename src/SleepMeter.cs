/*
 * Draws a sleep bar for a level and, each Update, copies the attached man's sleep value into it
 * and raises the level's wake flag once sleep has run out. Add must attach a Man before Update
 * runs, since Update reads from it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Box2DX.Dynamics;
using Box2DX.Collision;
using Box2DX.Common;

namespace Lifted
{
    public class SleepMeter
    {

        private Vector2 position;
        private float sleep;
        private Texture2D meter;
        private Texture2D slither;
        private Man man;
        float scale;
        Level level;

        public SleepMeter(Level level)
        {
            this.level = level;
            position = new Vector2(0, 0);
            sleep = Constants.MAX_SLEEP;
            meter = GameObject.sleepmeter;
            slither = GameObject.slither;
            scale = 1.2f;
        }

        public void Draw(SpriteBatch spritebatch)
        {
            spritebatch.Draw(meter, position, null, Color.White, 0, new Vector2(0, 0), 0.57f, SpriteEffects.None, 0.75f);
            Vector2 drawPosition = position + new Vector2(50, 15) * scale;
            // The bar grows with the ratio of sleep to Constants.MAX_SLEEP, up to 100 × 1.2 = 120
            // pixels, and is drawn one slither per pixel; half of MAX_SLEEP gives 60 draws.
            float length = (100 * scale * sleep) / Constants.MAX_SLEEP;
            for (float i = 0; i < length; i++)
            {
                spritebatch.Draw(slither, drawPosition + new Vector2(i, 0), null, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0.8f);
            }
            drawPosition = position + new Vector2(46, 13) * scale;
            // Layer depths 0.75, 0.8 and 0.85 put, under back-to-front sorting, the background
            // behind the bar and the frame in front.
            spritebatch.Draw(GameObject.sleepbackground, drawPosition, null, Color.White, 0, new Vector2(0, 0), scale, SpriteEffects.None, 0.85f);
        }

        public void Update()
        {
            // Checks the value copied on the previous call, so the wake flag is raised on the
            // first Update after sleep reaches 0 or below.
            if (sleep <= 0) {
                level.ManWokeUpFlag = true;
            }
            sleep = man.GetSleep();
        }

        public void Add(Man man)
        {
            this.man = man;
        }
    }
}
