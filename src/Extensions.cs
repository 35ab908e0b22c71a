/*
 * Parses strings into numbers and flags with fallbacks, and converts between Enums.Direction and
 * grid offsets. MoveInDirection turns a direction into a step of the given size.
 * DirectionFromPosition reads a direction back from the signs of an offset, so a step of positive
 * distance from the origin maps back to the same direction.
 */
using System;

namespace OilGame
{
    public static class Extensions
    {
        /// <summary>
        /// Null, empty, non-numeric and out-of-range text such as "99999999999" all give 0, because
        /// TryParse fails and v is ignored.
        /// </summary>
        public static int ToInt(this String str)
        {
            int v = 0;
            if (!String.IsNullOrEmpty(str) && Int32.TryParse(str, out v))
            {
                return v;
            }
            return 0;
        }

        /// <summary>
        /// Unlike ToInt(str), an empty string is not screened out here, but TryParse rejects it, so
        /// "" still returns defaultVal.
        /// </summary>
        public static int ToInt(this String str, int defaultVal)
        {
            int v = 0;
            if (str != null && Int32.TryParse(str, out v))
            {
                return v;
            }
            return defaultVal;
        }

        /// <summary>
        /// Only text that parses to 0 or fails to parse gives false; null and empty give true, so
        /// "0" and "abc" are false while "" and "5" are true.
        /// </summary>
        public static bool ToBool(this String str)
        {
            if (!String.IsNullOrEmpty(str) && ToInt(str) == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Uses screen coordinates with y growing downward, so Down adds to y. Diagonals move
        /// distance on both axes, so UpRight by 2 from (5, 5) gives (7, 3); None leaves x and y
        /// unchanged.
        /// </summary>
        public static void MoveInDirection(this Enums.Direction dir, int distance, ref int x, ref int y)
        {
            switch (dir)
            {
                case Enums.Direction.Down:
                    y += distance;
                    break;
                case Enums.Direction.Left:
                    x -= distance;
                    break;
                case Enums.Direction.Up:
                    y -= distance;
                    break;
                case Enums.Direction.Right:
                    x += distance;
                    break;
                case Enums.Direction.DownLeft:
                    x -= distance;
                    y += distance;
                    break;
                case Enums.Direction.UpLeft:
                    x -= distance;
                    y -= distance;
                    break;
                case Enums.Direction.UpRight:
                    x += distance;
                    y -= distance;
                    break;
                case Enums.Direction.DownRight:
                    x += distance;
                    y += distance;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Only the signs of x and y matter: (-5, 3) and (-1, 1) both give DownLeft, and (0, 0)
        /// gives None.
        /// </summary>
        public static Enums.Direction DirectionFromPosition(int x, int y)
        {
            if (x < 0)
            {
                if (y < 0)
                {
                    return Enums.Direction.UpLeft;
                }
                else if (y == 0)
                {
                    return Enums.Direction.Left;
                }
                else if (y > 0)
                {
                    return Enums.Direction.DownLeft;
                }
            }
            else if (x == 0)
            {
                if (y < 0)
                {
                    return Enums.Direction.Up;
                }
                else if (y == 0)
                {
                    return Enums.Direction.None;
                }
                else if (y > 0)
                {
                    return Enums.Direction.Down;
                }
            }
            else if (x > 0)
            {
                if (y < 0)
                {
                    return Enums.Direction.UpRight;
                }
                else if (y == 0)
                {
                    return Enums.Direction.Right;
                }
                else if (y > 0)
                {
                    return Enums.Direction.DownRight;
                }
            }
            // Every int falls into one of the branches above; this return exists because C# cannot
            // see the if/else-if chains as exhaustive.
            return Enums.Direction.None;
        }
    }
}
