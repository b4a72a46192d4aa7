/*
 * Builds a pressable button out of three physics bodies: CreateBody (from the GameObject base)
 * makes the movable top, and CreateButton adds two fixed posts, one on each side of it. The base
 * sprite's position is worked out once in the constructor, so only the top sprite follows the
 * physics. All sizes come from the button_top and button_bottom textures multiplied by
 * button_scale. PressButton hands the press to the level, which converts every floor wall.
 */
using Box2DX.Dynamics;
using Box2DX.Common;
using Box2DX.Collision;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using static Lifted.Enumerations;

namespace Lifted
{
    public class Button : GameObject
    {
        private Body left;
        private Body right;
        private Vector2 staticPosition;

        public Button(string objType, Level level, Vec2 position, World world, bool liftable, bool penetrable, float angle)
        {
            type = Enumerations.ObjectType.BUTTON;
            this.level = level;
            this.world = world;
            this.liftable = liftable;
            this.penetrable = penetrable;

            //Create the body of the item.
            image = GameObject.button_top;
            draw_layer = 0.6f;
            scale = GameObject.button_scale;

            // The texture sizes are ints, so the halving is integer division done before scaling;
            // for example, heights 20 and 15 give 17, not 17.5, before multiplying by scale.
            float positionOffSet = (GameObject.button_bottom.Height + GameObject.button_top.Height) / 2 * scale;
            // The base is placed this far along +y from the given position and never moves after
            // this.
            staticPosition = new Vector2(position.X, position.Y + positionOffSet);

            //Create the two bodies
            CreateBody(position.X, position.Y, angle);
            //Add on the button
            CreateButton(position.X, position.Y, angle);

            controller = new ButtonController(this);
        }

        //this method will add on the top button
        public void CreateButton(float x, float y, float angle)
        {
            BodyDef bodyDef = new BodyDef();

            Vec2 position = new Vec2(x, y);
            PolygonDef boxShapeDef = new PolygonDef();


            //the left part of the button
            bodyDef.Position = position + new Vec2(-(GameObject.button_top.Width + GameObject.button_bottom.Width) / 4,
                (GameObject.button_top.Height / 2 + GameObject.button_bottom.Height / 2 - 1)) * scale;
            bodyDef.Angle = angle;
            left = world.CreateBody(bodyDef);
            // The half-width (bottomW - topW) / 4 is half of the strip left beside the top; for
            // example, 60 - 40 gives 5, a post 10 wide filling the 10-unit gap on each side.
            boxShapeDef.SetAsBox( (GameObject.button_bottom.Width - GameObject.button_top.Width) / 4 * scale, (GameObject.button_bottom.Height / 2 + 1) * scale);
            left.CreateShape(boxShapeDef);

            //the right part of the button
            bodyDef.Position = position + new Vec2((GameObject.button_top.Width + GameObject.button_bottom.Width) / 4,
                 (GameObject.button_top.Height / 2 + GameObject.button_bottom.Height / 2 - 1)) * scale;
            bodyDef.Angle = angle;
            right = world.CreateBody(bodyDef);
            // The right post reuses the left post's box definition because it is a mirror image at
            // +x.
            right.CreateShape(boxShapeDef);

        }

        public void PressButton()
        {
            level.ButtonPressed();
        }

        /// <summary>
        /// The top sprite takes both position and angle from the physics body, while the base uses
        /// the stored staticPosition with the body's angle and sits one hundredth lower in layer
        /// depth.
        /// </summary>
        public override void Draw(SpriteBatch spritebatch)
        {

            // Draw the top button
            Vector2 position = new Vector2(body.GetPosition().X, body.GetPosition().Y);
            Vector2 origin = new Vector2(GameObject.button_top.Width / 2, GameObject.button_top.Height / 2);
            spritebatch.Draw(image,
                             position,
                             null,
                             Color.White,
                             body.GetAngle(),
                             origin,
                             scale,
                             SpriteEffects.None,
                             draw_layer);

            // Draw the bottom button
            origin = new Vector2(GameObject.button_bottom.Width / 2, GameObject.button_bottom.Height / 2);
            spritebatch.Draw(GameObject.button_bottom,
                            staticPosition,
                            null,
                            Color.White,
                            body.GetAngle(),
                            origin,
                            scale,
                            SpriteEffects.None,
                            draw_layer - 0.01f);
        }
    }
}
