/*
 * Declares what every block kind exposes to a level: fixed traits such as blocking, explosiveness
 * and ignition time; mutable fuel and data values, with labels in DataInfo; animation state; and a
 * tile-processing hook that receives the level and the tile location.
 */
using Microsoft.Xna.Framework;

using OilGame.Scenes;

namespace OilGame.Blocks {
    public interface IBlock {
        Enums.BlockType BlockType { get; }
        int IgnitionTime { get; }
        int MaxFuelPoints { get; }
        bool BlocksPlayer { get; }
        bool Explodable { get; }
        Enums.Direction FlammableDirection { get; }

        int FuelPoints { get; set; }
        int[] Data { get; set; }
        string[] DataInfo { get; set; }
        int Animation { get; }
        int AnimFrame { get; }

        void ProcessTile(GameTime gameTime, PlayableLevel level, Location loc);
    }// end interface IBlock
}// end namespace OilGame.Blocks
