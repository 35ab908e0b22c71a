/*
 * Holds a fire's stage, starting at -1, and its animation frame.
 */
namespace OilGame
{
    public class FireAnim
    {
        public int FireStage { get; set; }
        public int AnimFrame { get; set; }

        public FireAnim()
        {
            FireStage = -1;
        }
    }
}
