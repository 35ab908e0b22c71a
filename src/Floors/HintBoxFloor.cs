/*
 * A floor tile that does nothing when processed and carries hint text. At construction it reads
 * that text line by line from Data/Hints/<n>.txt, relative to the working directory, where n is
 * the first value of the data array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;

using OilGame.Blocks;
using OilGame.Scenes;

namespace OilGame.Floors
{
    public class HintBoxFloor : IFloor
    {
        public Enums.FloorType FloorType { get { return Enums.FloorType.HintBox; } }
        public Enums.Direction ForceDirection { get { return Enums.Direction.None; } }
        public bool IsHarmful { get { return false; } }
        public int MaxFloorFuel { get { return 0; } }
        
        public int[] Data { get; set; }
        public string[] DataInfo { get; set; }
        public int FloorFuel { get; set; }
        public int Animation { get { return 0; } }
        public int AnimFrame { get; set; }

        public List<string> HintText { get; set; }

        public bool hasBeenSteppedOn { get; set; }

        public HintBoxFloor(int[] data)
        {
            // Only the first value is kept; an empty data array leaves Data[0] at 0, which reads
            // Data/Hints/0.txt.
            Data = new int[1];
            for (int i = 0; i < Data.Length; i++)
            {
                if (i < data.Length)
                {
                    Data[i] = data[i];
                }
            }

            hasBeenSteppedOn = false;
            HintText = new List<string>();

            DataInfo = new string[] { "Type" };

            FloorFuel = MaxFloorFuel;

            string file = "Data" + Path.DirectorySeparatorChar + "Hints" + Path.DirectorySeparatorChar + Data[0] + ".txt";
            if (File.Exists(file))
            {
                StreamReader sr = new StreamReader(file);
                // A read error stops reading silently and keeps the lines read so far; finally
                // closes the reader either way.
                try
                {
                    while (!sr.EndOfStream)
                    {
                        string line = sr.ReadLine();
                        HintText.Add(line);
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    sr.Close();
                }
            }
            else
            {
                // With no file, the list holds this single message line in place of hint text.
                HintText.Add("The file " + file + "does not exist");
            }
        }

        public void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc) {}
    }
}
