/*
 * Holds whether a level is locked and what opens it: a minimum overall score plus a list of
 * per-level conditions. CheckUnlock compares these against the progress arrays in Globals and
 * returns true only when every requirement is met. It does not change isLocked itself; callers set
 * that field from the result.
 */
namespace OilGame
{
    public class LevelLock
    {
        public bool isLocked;
        public int conditionCount;
        public int globalPoints;
        public Conditions[] conditions;

        public LevelLock()
        {
            this.isLocked = false;
            this.conditionCount = 0;
            this.globalPoints = 0;
            this.conditions = new Conditions[0];
        }

        public LevelLock(bool isLocked, int conditionCount, int globalPoints, Conditions[] conditions)
        {
            this.isLocked = isLocked;
            this.conditionCount = conditionCount;
            this.globalPoints = globalPoints;
            this.conditions = conditions;
        }

        public bool getIsLocked()
        {
            return this.isLocked;
        }

        public int getConditionCount()
        {
            return this.conditionCount;
        }

        public int getGlobalPoints()
        {
            return this.globalPoints;
        }

        public Conditions getConditions(int cellNumber)
        {
            return this.conditions[cellNumber];
        }

        public bool CheckUnlock()
        {
            // A globalPoints of zero or less skips the score check. Otherwise scores are summed
            // from index 1, so slot 0 never counts; for example, a requirement of 500 fails while
            // the summed scores are 480.
            if (this.globalPoints > 0)
            {
                int total = 0;
                for (int c = 1; c < Globals.totalPoints.Length; c++)
                {
                    total = total + Globals.totalPoints[c];
                }
                if (total < this.globalPoints)
                {
                    return false;
                }
            }
            for (int i = 0; i < this.conditions.Length; i++)
            {
                // Any one condition can veto the unlock, and a type outside the three cases
                // passes. With an empty list, only the score check applies.
                switch (conditions[i].completionType)
                {
                    case Enums.CompletionType.LevelCompletion:
                        if (Globals.numberOfWins[conditions[i].levelNumber] < 1)
                            return false;
                        break;

                    case Enums.CompletionType.Points:
                        if (Globals.totalPoints[conditions[i].levelNumber] < conditions[i].numberOfPoints)
                            return false;
                        break;
                    case Enums.CompletionType.Time:
                        if (Globals.bestTime[conditions[i].levelNumber] > conditions[i].completionTime)
                            return false;
                        break;
                }

            }
            return true;
        }
    }
}
