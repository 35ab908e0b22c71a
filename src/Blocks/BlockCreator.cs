/*
 * Declares a class with no members, so it holds no state or behaviour.
 */
namespace OilGame.Blocks
{
    public class BlockCreator
    {
    }
}
