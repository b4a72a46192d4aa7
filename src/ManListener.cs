using System;
using System.Collections.Generic;

using Box2DX.Collision;
using Box2DX.Common;
using Box2DX.Dynamics;
using Microsoft.Xna.Framework.Audio;
using Lifted;

/*
 * The responsibility of this class is to determine the actions which take place when a human collides with an object.
 * It takes in a SoundBank which is used to play the different types of sound when a human or a crate collides
 * with an object.
 * 
 * The class contains a single method which determines which object the human collided with.
 */ 

namespace Lifted
{
    public class ManListener : ContactListener
    {
        public static List<GameObject> objectsToRemove = new List<GameObject>();
        private SoundBank soundBank;

        public ManListener(SoundBank soundBank)
        {
            this.soundBank = soundBank;
        }

        public override void Add(ContactPoint point)
        {
            GameObject go1 = (GameObject)point.Shape1.GetBody().GetUserData();
            GameObject go2 = (GameObject)point.Shape2.GetBody().GetUserData();
            //Box Collisions
            if (go1 != null && go1.ToString().Equals("crate") && go2 != null && !go2.ToString().Equals("UFO") && point.Velocity.Length() >= Constants.VELOCITY_THRESH) 
            {
                soundBank.PlayCue("Furniture");
            }
            if (go2 != null && go2.ToString().Equals("crate") && go1 != null && !go1.ToString().Equals("UFO") && point.Velocity.Length() >= Constants.VELOCITY_THRESH)
            {
                soundBank.PlayCue("Furniture");
            }            

            //Human Collisions
            if (go1 != null && go2 != null && (go1.ToString().Equals("human") || go2.ToString().Equals("human")))
            {
                //swap objects if required
                if (go2.ToString().Equals("human"))
                {
                    GameObject temp = go1;
                    go1 = go2;                   
                    go2 = temp;
                }

                Man man = go1 as Man;

                // Once a fan was hit or the man woke up, further contacts are ignored so the
                // outcome cannot change; so are further contacts with an item already eaten.
                if (man.GetLevel().FanHitFlag || man.GetLevel().ManWokeUpFlag || objectsToRemove.Contains(go2))
                {
                    return;
                }
                if (go2.ToString().Equals("UFO"))
                {
                    man.LevelWon();
                }
                else if (go2.ToString().Equals("cake"))
                {
                    Enumerations.ManState state = man.State;
                    Enumerations.ManState inc = Enumerations.ManState.BIG;
                    // Cake grows the man by one step: SMALL becomes NORMAL and anything else
                    // becomes BIG.
                    if (state == Enumerations.ManState.SMALL)
                    {
                        inc = Enumerations.ManState.NORMAL;
                    }
                    man.ChangeState(inc);
                    // Eaten items are queued rather than destroyed here, since bodies are not
                    // removed during a contact callback.
                    objectsToRemove.Add(go2);
                    soundBank.PlayCue("Cake");
                }
                else if (go2.ToString().Equals("celery"))
                {
                    Enumerations.ManState state = man.State;
                    Enumerations.ManState dec = Enumerations.ManState.SMALL;
                    // Celery shrinks the man by one step: BIG becomes NORMAL and anything else
                    // becomes SMALL.
                    if (state == Enumerations.ManState.BIG)
                    {
                        dec = Enumerations.ManState.NORMAL;
                    }
                    man.ChangeState(dec);
                    objectsToRemove.Add(go2);
                    soundBank.PlayCue("Celery");
                }
                else if (go2.ToString().Equals("teddy"))
                {
                    man.IncreaseSleep();
                    objectsToRemove.Add(go2);
                    soundBank.PlayCue("TeddySnore");
                }
                else if (go2.ToString().Equals("fan"))
                {
                    man.GetLevel().FanHitFlag = true;
                }
                else if (point.Velocity.Length() > Constants.VELOCITY_THRESH)
                {
                    man.DecreaseSleep(point.Velocity.Length());
                    soundBank.PlayCue("HumanCollide");
                }
            }
        }

        public override void Persist(ContactPoint point)
        {
        }

        public override void Remove(ContactPoint point)
        {
        }

        public override void Result(ContactResult point)
        {
        }
    }
}
