using System.Collections.Generic;

namespace OilGame
{///List of conditions for levels
    /// <summary>
    /// Win conditions for one level. Fields are public, so the getters and direct field access see
    /// the same values.
    /// </summary>
    public class Conditions
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="levelNumber">The number of the level in the campaing</param>
        /// <param name="newCompletionType">The type of completion to complete the level. Stored as an integer to use to switch off of when used.</param>
        /// <param name="numberOfPoints">number of points to get to complete the level</param>
        /// <param name="completionTime">time in whole seconds to complete</param>
        
        public int levelNumber;
        public Enums.CompletionType completionType;
        public int numberOfPoints;
        /// <summary>
        /// Time limit in whole seconds.
        /// </summary>
        public int completionTime;
        public Conditions(int levelNumber, int newCompletionType, int numberOfPoints, int completionTime)
        {
            this.levelNumber = levelNumber;
            // The cast does no range check, so an integer outside Enums.CompletionType is stored
            // as it is.
            this.completionType = (Enums.CompletionType)newCompletionType;
            this.numberOfPoints = numberOfPoints;
            this.completionTime = completionTime;
        }

        /// <summary>
        /// gets the level number
        /// </summary>
        public int getLevelNumber()
        {
            return this.levelNumber;
        }

        /// <summary>
        /// gets the completion type
        /// </summary>
        public Enums.CompletionType getCompletionType()
        {
            return this.completionType;
        }

        /// <summary>
        /// gets the number of points to finish the level
        /// </summary>
        public int getNumberOfPoints()
        {
            return this.numberOfPoints;
        }
        /// <summary>
        /// gets the time to complete the level
        /// </summary>
        public int getCompletionTime()
        {
            return this.completionTime;
        }
    }
}
