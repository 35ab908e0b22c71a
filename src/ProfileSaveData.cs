/*
 * Writes one level's profile statistics to a text file under a ProfileData folder, creating the
 * folder first when it is missing.
 */
using System;
using System.Windows;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace OilGame
{
    public class ProfileSaveData
    {
        public static void SaveData(int LevelNum, int collectibles )
        {
            if (!Directory.Exists(@"ProfileData" + System.IO.Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(@"ProfileData" + System.IO.Path.DirectorySeparatorChar);
            }
            // Each level gets its own file named by its number, for example ProfileData/3.txt.
            // File.Create overwrites any earlier copy.
            string Path = @"ProfileData" + System.IO.Path.DirectorySeparatorChar + LevelNum + ".txt";
            using (FileStream filestream = File.Create(Path))
            {
                StreamWriter streamWriter = new StreamWriter(filestream);
                try
                {
                    // Writes one pipe-separated line: the opened flag as 1 or 0, then attempts,
                    // wins, best time, total points and time played, all read from Globals at
                    // index LevelNum.
                    streamWriter.WriteLine((Globals.hasOpened[LevelNum] ? "1" : "0") + "|" + Globals.attempts[LevelNum] + "|" + Globals.numberOfWins[LevelNum] + "|" + Globals.bestTime[LevelNum] + "|" + Globals.totalPoints[LevelNum] + "|" + Globals.timePlayed[LevelNum]);
                }
                catch (Exception)
                {

                }
                finally
                {
                    // Any write error is swallowed above; closing the writer here flushes the
                    // buffered line.
                    streamWriter.Close();
                }
            }
        }
    }
}
