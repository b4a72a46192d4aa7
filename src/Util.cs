/*
 * Static helpers that cut a list down to its leading items, copy them into a new List, and convert
 * between Box2DX Vec2 and XNA Vector2 by copying X and Y.
 */
using System;
using System.Collections.Generic;
using Box2DX.Common;
using Microsoft.Xna.Framework;

namespace Lifted
{
    public static class Util<T>
    {
        public static void TruncateList(System.Collections.IList list, int start)
        {
            // Removes from the end backward, so the indexes still to be removed stay valid. A
            // start of 2 on five items removes indexes 4, 3 and 2.
            for (int i = list.Count - 1; i >= start; i--)
            {
                list.RemoveAt(i);
            }
        }

        public static List<T> CopyFirstElements(IList<T> list, int numElements)
        {
            List<T> l = new List<T>();

            for (int i = 0; i < numElements; i++)
            {
                l.Add(list[i]);
            }

            return l;
        }

        //Converts Box2DX vectors to XNA vectors
        public static Vector2 Convert(Vec2 v)
        {
            return new Vector2(v.X, v.Y);
        }

        //Converts XNA vectors to Box2DX vectors
        public static Vec2 Convert(Vector2 v)
        {
            return new Vec2(v.X, v.Y);
        }
    }
}
