using System;
using System.Linq;
using System.Xml;
using Box2DX.Common;
using Box2DX.Dynamics;

/*
 * The responsibility of this class to determine how to parse a XML level file and ensure the correct information is being parsed.
 * It contains a Read method which takes in a filename and a World object and returns the Level it builds.
 * 
 * The first thing which the method does is create the settings for how the XML reader should function eg. currently it ignores
 * any comments and whitespace.
 * 
 * It then continues to determine what the level is designed to contain and parses the correct input based on the tag which is present
 * in the level file. It keeps a record of what position it is currently reading from within the file and then moves forward as 
 * it reads data.
 */ 
namespace Lifted
{
    public class LevelReader
    {
        public static Level Read(string filename, World world)
        {
            Level level = new Level(world);
            XmlReaderSettings settings = new XmlReaderSettings();
            // Fragment conformance lets the file hold more than one top-level element.
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            settings.IgnoreWhitespace = true;
            settings.IgnoreComments = true;
            using XmlReader reader = XmlReader.Create(filename.Replace('\\', System.IO.Path.DirectorySeparatorChar), settings);
            
            while (reader.Read())
            {   
                // Empty elements are skipped, so a tag like <OBJECT ... /> adds nothing to the
                // level.
                if (reader.IsStartElement() && !reader.IsEmptyElement)
                {
                    if (reader.Name.Equals("LEVEL"))
                    {
                        reader.ReadAttributeValue();
                        String levelName = reader[0];

                        level.setString(levelName);
                    }
                    else if (reader.Name.Equals("OBJECT"))
                    {
                        reader.ReadAttributeValue();
                        // Attributes are read by position, not by name: the first must be
                        // penetrable and the second liftable.
                        String penetrableString = reader[0];
                        String liftableString = reader[1];
                        Boolean penetrable = Convert.ToBoolean(penetrableString);
                        Boolean liftable = Convert.ToBoolean(liftableString);
                        // Each Read moves onto the next child element; the children must come in
                        // the order type, position, rotation.
                        reader.Read();
                        String type = reader.ReadString();
                        reader.Read();
                        String position = reader.ReadString();
                        // Position is "x,y" as integers; a missing comma or non-integer text
                        // throws and stops the whole load.
                        String[] strPosition = position.Split(',');
                        int x = Convert.ToInt32(strPosition[0]);
                        int y = Convert.ToInt32(strPosition[1]);
                        Vec2 pos = new Vec2(x, y);
                        reader.Read();
                        String rotation = reader.ReadString();
                        int ang = Convert.ToInt32(rotation);
                        level.AddObject("OBJECT", type, pos, penetrable, liftable, ang);
                    }
                    else if (reader.Name.Equals("FLOOR"))
                    {
                        reader.ReadAttributeValue();
                        String liftableString = reader[0];
                        Boolean liftable = Convert.ToBoolean(liftableString);
                        reader.Read();
                        String type = reader.ReadString();
                        reader.Read();
                        String position = reader.ReadString();
                        String[] strPosition = position.Split(',');
                        int x = Convert.ToInt32(strPosition[0]);
                        int y = Convert.ToInt32(strPosition[1]);
                        Vec2 pos = new Vec2(x, y);
                        reader.Read();
                        String rotation = reader.ReadString();
                        int ang = Convert.ToInt32(rotation);
                        // Floors are always made non-penetrable whatever the file says.
                        level.AddObject("FLOOR", type, pos, false, liftable, ang);
                    }
                    else if (reader.Name.Equals("HUMAN"))
                    {
                        reader.Read();
                        String position = reader.ReadString();
                        String[] strPosition = position.Split(',');
                        int x = Convert.ToInt32(strPosition[0]);
                        int y = Convert.ToInt32(strPosition[1]);
                        Vec2 pos = new Vec2(x, y);
                        level.AddObject("HUMAN", pos);
                    }
                    else if (reader.Name.Equals("UFO"))
                    {
                        reader.Read();
                        String position = reader.ReadString();
                        String[] strPosition = position.Split(',');
                        int x = Convert.ToInt32(strPosition[0]);
                        int y = Convert.ToInt32(strPosition[1]);
                        Vec2 pos = new Vec2(x, y);
                        level.AddObject("UFO", pos);
                    }
                }
            }
            reader.Close();
            return level;
        }
    }
}
