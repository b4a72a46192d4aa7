/*
 * Represents every placed level object as one class whose behavior is picked by a type string.
 * SetType maps the string to an enum type, a texture, a sprite scale and an optional controller,
 * and CreateBody then builds a Box2D body sized from that texture and scale. The textures are
 * shared statics filled by LoadContent, which has to run before any object is built because both
 * setup steps read them. Each frame Update hands control to the object's controller, if it has
 * one, and Draw renders the texture at the body's position and angle.
 */
using System;
using Box2DX.Dynamics;
using Box2DX.Collision;
using Microsoft.Xna.Framework.Graphics;
using Box2DX.Common;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;

namespace Lifted
{
    public class GameObject
    {
        /// <summary>
        /// Shared by every instance and null until LoadContent assigns them.
        /// </summary>
        public static Texture2D ufo;
        public static Texture2D mirror;
        public static Texture2D hori_wall;
        public static Texture2D vert_wall;
        public static Texture2D corner;
        /// <summary>
        /// Four furniture textures; SetType picks one of them at random for each crate.
        /// </summary>
        public static Texture2D[] crate = new Texture2D[4];

        public static Texture2D human_head;
        public static Texture2D human_torso;
        public static Texture2D human_arm;
        public static Texture2D human_leg;
        public static Texture2D teddy;
        public static Texture2D cake;
        public static Texture2D celery;

        /// <summary>
        /// Metal textures that ConvertWall swaps with the glass ones.
        /// </summary>
        public static Texture2D metal_hwall;
        public static Texture2D metal_vwall;
        public static Texture2D metal_corner;

        /// <summary>
        /// Three fan frames are loaded, but SetType gives fans only the first.
        /// </summary>
        public static Texture2D fan;
        public static Texture2D fan2;
        public static Texture2D fan3;
        public static Texture2D vortex;

        public static Texture2D button;

        /// <summary>
        /// One generator shared by all instances picks crate textures.
        /// </summary>
        private static Random random = new Random();

        /// <summary>
        /// Sprite scales read by SetType; the same value sizes both the drawn sprite and the
        /// physics shape in CreateBody, so changing one changes the collision size too.
        /// </summary>
        public static float ufo_scale = .65f;
        public static float mirror_scale = 0.7f; //Just a shade smaller
        public static float wall_scale = 0.3f;
        public static float crate_scale = 1f;
        public static float man_scale = 0.5f;
        public static float teddy_scale = 0.75f;
        public static float cake_scale = 0.5f;
        public static float celery_scale = 0.4f;
        public static float fan_scale = 0.25f;
        public static float button_scale = 1f;

        protected World world;
        protected bool liftable, penetrable;
        protected Body body;
        protected float scale;
        /// <summary>
        /// Null for types that SetType gives no controller, in which case Update does nothing.
        /// </summary>
        protected Controller controller;
        protected Texture2D image;
        /// <summary>
        /// Layer depth passed to SpriteBatch.Draw; set from penetrable first, then overridden by
        /// SetType for the UFO and the mirror.
        /// </summary>
        protected float draw_layer;
        protected Enumerations.ObjectType type;
        protected Level level;

        public static Texture2D sleepmeter;
        public static Texture2D slither;
        public static Texture2D button_top;
        public static Texture2D button_bottom;

        public static Texture2D abduct;

        public static Texture2D sleepbackground;

        //needed for mod
        public GameObject()
        {
            
        }

        //needed for mod
        public GameObject(String objType, Level level, Vec2 position, World world, bool liftable, bool penetrable, float angle)
        {
            this.world = world;
            this.liftable = liftable;
            this.penetrable = penetrable;
            this.level = level;

            draw_layer = penetrable ? Constants.PENETRABLE_LAYERDEPTH : Constants.SOLID_LAYERDEPTH; //Points solid walls to the forward solid layer and penetrables to the background more stationary one. 

            this.controller = null;
            // SetType runs after draw_layer is set, so its UFO and mirror overrides win. Any
            // controller it creates is built while body is still null, because CreateBody comes
            // later.
            SetType(objType);

            // Humans get no body from this constructor, so body stays null for them here;
            // GetPrimaryBody and Draw both read that field.
            if (this.type != Enumerations.ObjectType.HUMAN)
            {
                CreateBody(position.X, position.Y, angle);
            }
        }

        //Changes a wall between penetrable and unpenetrable
        public void ConvertWall()
        {
            penetrable = !penetrable; //convert it to penetrable/unpenetrable
            draw_layer = penetrable ? Constants.PENETRABLE_LAYERDEPTH : Constants.SOLID_LAYERDEPTH; //Points solid walls to the forward solid layer and penetrables to the background more stationary one. 

            // ToString already sees the flipped penetrable value, and each pair of matching cases
            // swaps the same two textures, so the swap depends only on the current image. Example:
            // a penetrable hori wall showing hori_wall is turned solid, ToString gives
            // "metalhoriwall", and the image becomes metal_hwall; a second call switches it back.
            // Only the flag, layer and texture change; the body and the enum type stay as they
            // were. Non-wall types reach default.
            switch (this.ToString())
            {

                case "horiwall":
                    this.image = (this.image == metal_hwall ? hori_wall : metal_hwall);
                    break;

                case "vertwall":
                    this.image = (this.image == metal_vwall ? vert_wall : metal_vwall);
                    break;

                case "corner":
                    this.image = (this.image == metal_corner ? corner : metal_corner);
                    break;
                case "metalvertwall":
                    this.image = (this.image == metal_vwall ? vert_wall : metal_vwall);
                    break;

                case "metalhoriwall":
                    this.image = (this.image == metal_hwall ? hori_wall : metal_hwall);
                    break;

                case "metalcorner":
                    this.image = (this.image == metal_corner ? corner : metal_corner);
                    break;
                default:
                    break;
            }
        }

        public void LevelWon()
        {
            // Only sets the flag on the level; level is null for objects made with the
            // parameterless constructor.
            level.Win = true;
        }
        public void SetType(String objType)
        {
            // Strings must match these lowercase cases exactly; an unknown string matches nothing
            // and leaves type, image, scale and controller as they were.
            switch (objType)
            {
                case "ufo":
                    this.type = Enumerations.ObjectType.UFO;
                    this.image = GameObject.ufo;
                    this.scale = ufo_scale;
                    this.controller = new ShipController(this);
                    this.draw_layer = 0f; //SHIP OVER THE BACK
                    break;
                case "human":
                    this.type = Enumerations.ObjectType.HUMAN;
                    this.image = GameObject.human_torso;
                    this.scale = GameObject.man_scale;
                    this.controller = new HumanController(this);
                    break;
                case "mirror":
                    this.type = Enumerations.ObjectType.MIRROR;
                    this.image = GameObject.mirror;
                    this.scale = GameObject.mirror_scale;
                    // Works out to 0.19, just off the solid-wall depth of 0.2, so mirrors never
                    // share a depth with solid walls.
                    this.draw_layer = Constants.SOLID_LAYERDEPTH - .01f; //MIRROR BETWEEN WALLS AND GIVE THIS SUBTLE EMBODYING
                    break;
                case "vertwall":
                    this.type = Enumerations.ObjectType.VERT_WALL;
                    this.image = GameObject.vert_wall;
                    this.scale = GameObject.wall_scale;
                    break;
                case "horiwall":
                    this.type = Enumerations.ObjectType.HORI_WALL;
                    this.image = GameObject.hori_wall;
                    this.scale = GameObject.wall_scale;
                    break;
                case "corner":
                    this.type = Enumerations.ObjectType.CORNER;
                    this.image = GameObject.corner;
                    this.scale = GameObject.wall_scale;
                    break;
                case "crate":
                    this.type = Enumerations.ObjectType.CRATE;
                    // Next(0, 4) returns 0 to 3, one index for each of the four crate textures.
                    this.image = GameObject.crate[GameObject.random.Next(0, 4)];
                    this.scale = GameObject.crate_scale;
                    break;
                case "teddy":
                    this.type = Enumerations.ObjectType.TEDDY;
                    this.image = GameObject.teddy;
                    this.scale = GameObject.teddy_scale;
                    break;
                    
                case "cake":
                    this.type = Enumerations.ObjectType.CAKE;
                    this.image = GameObject.cake;
                    this.scale = GameObject.cake_scale;
                    break;
                    
                case "celery":
                    this.type = Enumerations.ObjectType.CELERY;
                    this.image = GameObject.celery;
                    this.scale = GameObject.celery_scale;
                    break;
                    
                case "fan":
                    this.type = Enumerations.ObjectType.FAN;
                    this.image = GameObject.fan;
                    this.scale = GameObject.fan_scale;
                    this.controller = new FanController(this);
                    break;
                case "metalvertwall":
                    this.type = Enumerations.ObjectType.METAL_VWALL;
                    this.image = GameObject.metal_vwall;
                    this.scale = GameObject.wall_scale;
                    break;
                case "metalhoriwall":
                    this.type = Enumerations.ObjectType.METAL_HWALL;
                    this.image = GameObject.metal_hwall;
                    this.scale = GameObject.wall_scale;
                    break;
                case "metalcorner":
                    this.type = Enumerations.ObjectType.METAL_CORNER;
                    this.image = GameObject.metal_corner;
                    this.scale = GameObject.wall_scale;
                    break;
                case "button":
                    this.type = Enumerations.ObjectType.BUTTON;
                    // Buttons get no controller from SetType; ButtonController is constructed from
                    // a Button object instead.
                    this.image = GameObject.button_top;
                    this.scale = GameObject.button_scale;
                    break;
            }

        }

        public void CreateBody(float x, float y, float angle)
        {
            // Builds one body with a single shape. image and scale must already be set by SetType,
            // because the shape size comes from them.
            BodyDef _bodyDef = new BodyDef();
            _bodyDef.Position.Set(x, y);
            // UserData points back to this object, so code holding only the Body can reach its
            // GameObject.
            _bodyDef.UserData = this;
            _bodyDef.Angle = angle;

            // These types stay upright, ignore gravity and get light linear damping, unlike free
            // objects such as crates and teddies.
            if (this.type==Enumerations.ObjectType.UFO
               || this.type==Enumerations.ObjectType.MIRROR
               || this.type == Enumerations.ObjectType.HORI_WALL
               || this.type == Enumerations.ObjectType.VERT_WALL
               || this.type == Enumerations.ObjectType.CORNER
               || this.type==Enumerations.ObjectType.FAN
               || this.type == Enumerations.ObjectType.METAL_HWALL
               || this.type == Enumerations.ObjectType.METAL_VWALL
               || this.type == Enumerations.ObjectType.BUTTON
               || this.type == Enumerations.ObjectType.METAL_CORNER)
            {
                _bodyDef.FixedRotation = true;
                _bodyDef.IsAffectedByGravity = false;
                _bodyDef.LinearDamping = Constants.OBJECT_DAMPING; //THESE DAMPEN THE EFFECT OF OUR WORLD ON OUR GAMEOBJECTS, IN THE FUTURE THIS IS PROBABLY GOING TO BE GLOBAL
            }
            body = world.CreateBody(_bodyDef);
            ShapeDef shapeDef;

            // The UFO gets a sensor circle whose radius is half the scaled texture height; a
            // 200-pixel-tall texture at 0.65 gives 65. A sensor reports overlaps but does not push
            // other shapes.
            if (this.type == Enumerations.ObjectType.UFO)
            {
                shapeDef = new CircleDef();
                ((CircleDef)shapeDef).Radius = this.image.Height * this.scale / 2.0f;
                shapeDef.IsSensor = true;
            }
            else
            {
                // Every other type gets a box built from half extents. image.Width / 2 is integer
                // division done before scaling, so a 101-pixel-wide wall at 0.3 gets a half-width
                // of 50 * 0.3 = 15.
                shapeDef = new PolygonDef();
                ((PolygonDef)shapeDef).SetAsBox(this.image.Width / 2 * this.scale, this.image.Height / 2 * this.scale);
            }

            // Every shape gets the same density, friction and restitution; density only matters
            // for the bodies whose mass is computed below.
            shapeDef.Density = 2.0f;
            shapeDef.Friction = 0.4f;
            shapeDef.Restitution = 0.2f;

            body.CreateShape(shapeDef);
            // Only these types take mass from their shapes. Walls, mirrors and fans keep zero
            // mass, which Box2D treats as a static body that forces do not move. Buttons get mass
            // so that the force ButtonController applies can move them.
            if (this.type == Enumerations.ObjectType.UFO 
                || this.type == Enumerations.ObjectType.CRATE 
                || this.type == Enumerations.ObjectType.TEDDY 
                || this.type == Enumerations.ObjectType.CAKE 
                || this.type == Enumerations.ObjectType.CELERY
                || this.type == Enumerations.ObjectType.BUTTON)
            {
                body.SetMassFromShapes();
            }
        }

        public bool Liftable
        {
            get { return liftable; }
        }

        public bool Penetrable
        {
            get { return penetrable; }
        }

        public Body GetPrimaryBody()
        {
            return body;
        }

        #region Level Contents and Game Logic

        /// <summary>
        /// Fills the shared textures from the content pipeline. It has to run before any object is
        /// constructed, because SetType copies these references and CreateBody reads their sizes.
        /// </summary>
        public static void LoadContent(ContentManager content)
        {
            GameObject.ufo = content.Load<Texture2D>("Content\\GameObjects\\alien_Default");
            GameObject.abduct = content.Load<Texture2D>("Content\\GameObjects\\alien_Abduct");
            GameObject.mirror = content.Load<Texture2D>("Content\\GameObjects\\mirror");
            GameObject.hori_wall = content.Load<Texture2D>("Content\\GameObjects\\glass_horizontal");
            GameObject.vert_wall = content.Load<Texture2D>("Content\\GameObjects\\glass_vertical");
            GameObject.corner = content.Load<Texture2D>("Content\\GameObjects\\glass_corner");
            GameObject.crate[0] = content.Load<Texture2D>("Content\\GameObjects\\tv_purple");
            GameObject.crate[1] = content.Load<Texture2D>("Content\\GameObjects\\chair");
            GameObject.crate[2] = content.Load<Texture2D>("Content\\GameObjects\\couch");
            GameObject.crate[3] = content.Load<Texture2D>("Content\\GameObjects\\fridge_purple");
            GameObject.human_head = content.Load<Texture2D>("Content\\GameObjects\\head");
            GameObject.human_torso = content.Load<Texture2D>("Content\\GameObjects\\body");
            GameObject.human_arm = content.Load<Texture2D>("Content\\GameObjects\\arm");
            GameObject.human_leg = content.Load<Texture2D>("Content\\GameObjects\\leg");
            GameObject.teddy = content.Load<Texture2D>("Content\\GameObjects\\teddy");

            GameObject.fan = content.Load<Texture2D>("Content\\GameObjects\\fan_frame1");
            GameObject.fan2 = content.Load<Texture2D>("Content\\GameObjects\\fan_frame2");
            GameObject.fan3 = content.Load<Texture2D>("Content\\GameObjects\\fan_frame3");

            GameObject.metal_hwall = content.Load<Texture2D>("Content\\GameObjects\\horizontal_tile");
            GameObject.metal_vwall = content.Load<Texture2D>("Content\\GameObjects\\vertical_tile");

            GameObject.celery = content.Load<Texture2D>("Content\\GameObjects\\celery");
            GameObject.cake = content.Load<Texture2D>("Content\\GameObjects\\cake");

            GameObject.slither = content.Load<Texture2D>("Content\\LevelArt\\new_sleepmeter_greenbar");
            GameObject.sleepmeter = content.Load<Texture2D>("Content\\LevelArt\\new_sleepmeter_transbox");
            GameObject.sleepbackground = content.Load<Texture2D>("Content\\LevelArt\\new_sleepmeter_background");

            GameObject.button_top = content.Load<Texture2D>("Content\\GameObjects\\button_TOP");
            GameObject.button_bottom = content.Load<Texture2D>("Content\\GameObjects\\button_BOTTOM");

            metal_corner = content.Load<Texture2D>("Content\\GameObjects\\corner_tile");
        }

        /// <summary>
        /// Objects with no controller, such as walls and crates, do nothing per frame.
        /// </summary>
        public void Update()
        {
            if (this.controller != null)
                this.controller.Act();
        }

        /// <summary>
        /// Box2D coordinates are used directly as screen pixels, with no conversion. The origin is
        /// the texture center, so the sprite rotates about the body position, which is also the
        /// center of the box or circle built in CreateBody.
        /// </summary>
        public virtual void Draw(SpriteBatch spritebatch)
        {
            Vector2 loc = new Vector2(body.GetPosition().X, body.GetPosition().Y);
            Vector2 origin = new Vector2(image.Width, image.Height) / 2.0f;

            spritebatch.Draw(image, loc, null, Color.White, body.GetAngle(), origin, scale, SpriteEffects.None, draw_layer);
      
        }

        /// <summary>
        /// Only swaps the texture; the body keeps the size it was built with.
        /// </summary>
        public void SetImage(Texture2D image)
        {
            this.image = image;
        }

        public Level GetLevel()
        {
            return this.level;
        }

        public override string ToString()
        {
            // Returns the same strings SetType accepts, except that UFO comes back as "UFO". Wall
            // names follow penetrable rather than the enum, so glass and metal types of the same
            // shape report identical names; a penetrable METAL_HWALL gives "horiwall".
            switch (this.type)
            {
                case Enumerations.ObjectType.UFO:
                    return "UFO";
                case Enumerations.ObjectType.HUMAN:
                    return "human";
                case Enumerations.ObjectType.MIRROR:
                    return "mirror";
                case Enumerations.ObjectType.CORNER:
                    {
                        if (penetrable)
                        {
                            return "corner";
                        }
                        return "metalcorner";
                    }
                    
                case Enumerations.ObjectType.CRATE:
                    return "crate";
                case Enumerations.ObjectType.HORI_WALL:

                    {
                        if (penetrable)
                        {
                            return "horiwall";
                        }
                        return "metalhoriwall";
                    }
                    
                case Enumerations.ObjectType.VERT_WALL:
                    {
                        if (penetrable)
                        {
                            return "vertwall";
                        }
                        return "metalvertwall";
                    }
                    
                case Enumerations.ObjectType.CAKE:
                    return "cake";
                case Enumerations.ObjectType.CELERY:
                    return "celery";
                case Enumerations.ObjectType.TEDDY:
                    return "teddy";
                case Enumerations.ObjectType.FAN:
                    return "fan";
                case Enumerations.ObjectType.METAL_HWALL:
                    {
                        if (penetrable)
                        {
                            return "horiwall";
                        }
                        return "metalhoriwall";
                    }
                    
                case Enumerations.ObjectType.METAL_VWALL:
                    {
                        if (penetrable)
                        {
                            return "vertwall";
                        }
                        return "metalvertwall";
                    }
                    
                case Enumerations.ObjectType.METAL_CORNER:
                    {
                        if (penetrable)
                        {
                            return "corner";
                        }
                        return "metalcorner";
                    }

                // Any type without a case, including BUTTON, returns this text.
                default:
                    return "i don't know what this object is";
            }
        }
        #endregion
    }
}
