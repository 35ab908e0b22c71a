/*
 * Declares a class with no fields and an empty constructor, so creating one does nothing.
 */
namespace OilGame.Blocks
{
    public class TileCreator
    {
        public TileCreator()
        {
        }
    }
}
