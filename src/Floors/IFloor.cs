/*
 * Declares the members every floor kind exposes: a floor type, a force direction, a harm flag, a
 * fuel capacity beside the current FloorFuel, labelled data values, animation state, and a
 * tile-processing hook given the level and location.
 */
using Microsoft.Xna.Framework;

using OilGame.Scenes;

namespace OilGame.Floors {
    public interface IFloor {
        Enums.FloorType FloorType { get; }
        Enums.Direction ForceDirection { get; }
        bool IsHarmful { get; }

        int MaxFloorFuel { get; }

        int[] Data { get; set; }
        string[] DataInfo { get; set; }
        int FloorFuel { get; set; }
        int Animation { get; }
        int AnimFrame { get; set; }

        void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc);
    }// end interface IFloor
}// end namespace OilGame.Floors
