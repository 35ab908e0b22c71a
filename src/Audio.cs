/*
 * Loads every numbered song and sound effect through the content pipeline into static lists, then
 * hands them out by index with a fallback. Initialize must run first: it loads the two debug
 * assets and scans Content/Music and Content/SoundEffect for files whose names start with a number
 * prefix. GetSong and GetSFX return the debug asset for an empty slot or for any lookup that
 * throws, including calls made before Initialize, when the lists are still null.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace OilGame
{   
    public class Audio 
    {
        /// <summary>
        /// Thirty slots; slot i holds the song whose file name starts with "i)", or null when no
        /// file does.
        /// </summary>
        private static List<Song> songs;
        /// <summary>
        /// Thirty-by-thirty grid; sfx[i][j] holds the effect whose file name starts with "i-j)", so
        /// "8-3) Powerup" lands in sfx[8][3].
        /// </summary>
        private static List<List<SoundEffect>> sfx; 

        public static Song DebugSong { get; set; }

        public static Song GetSong(int index)
        {
            try
            {
                // An index outside 0..29 throws inside the try, so it also falls back to
                // DebugSong.
                if (songs[index] != null)
                {
                    return songs[index];
                }
                return DebugSong;
            }
            catch (Exception)
            {
                return DebugSong;
            }
        }

        public static SoundEffect DebugSFX { get; set; }

        public static SoundEffect GetSFX(int index, int var)
        {
            try
            {
                if (sfx[index][var] != null)
                {
                    return sfx[index][var];
                }
                return DebugSFX;
            }
            catch (Exception)
            {
                return DebugSFX;
            }
        }

        public static void Initialize(ContentManager content)
        {
            DebugSong = content.Load<Song>("Music/Debug");
            DebugSFX = content.Load<SoundEffect>("SoundEffect/8-3) Powerup");

            songs = new List<Song>();
            for (int i = 0; i < 30; i++)
            {
                string[] files = Directory.GetFiles(
                    content.RootDirectory + "//Music", i + ")*");
                if (files.Length > 0)
                {
                    // Strips the four-character extension and rewrites the directory prefix into a
                    // content name, e.g. Content//Music/3) Intro.xnb becomes Music/3) Intro; the
                    // Replace matches only when RootDirectory is Content.
                    string file = files[0].Remove(files[0].Length - 4).Replace("Content//Music" + Path.DirectorySeparatorChar, "Music/");
                    songs.Add(content.Load<Song>(file));
                }
                else
                {
                    // The null placeholder keeps every later song at its numbered position.
                    songs.Add(null);
                }
            }

            sfx = new List<List<SoundEffect>>();
            for (int i = 0; i < 30; i++)
            {
                List<SoundEffect> v = new List<SoundEffect>();
                for (int j = 0; j < 30; j++)
                {
                    string[] files = Directory.GetFiles(
                        content.RootDirectory + "//SoundEffect", i + "-" + j + ")*");
                    if (files.Length > 0)
                    {
                        string file = files[0].Remove(files[0].Length - 4).Replace("Content//SoundEffect" + Path.DirectorySeparatorChar, "SoundEffect/");
                        v.Add(content.Load<SoundEffect>(file));
                    }
                    else
                    {
                        v.Add(null);
                    }
                }
                sfx.Add(v);
            }
        }
    }
}
