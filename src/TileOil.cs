/*
 * The oil on one tile: its type, its current intensity and the type used to pick its animation
 * sheet.
 */
using Microsoft.Xna.Framework;

namespace OilGame
{
    public class TileOil
    {
        public Enums.OilType OilType { get; set; }
        public int Intensity { get; set; }
        public Enums.OilType AnimOilType { get; set; }

        public TileOil()
        {
            OilType = Enums.OilType.None;
            Intensity = 0;
            AnimOilType = Enums.OilType.None;
        }
        public TileOil(Enums.OilType oilType)
        {
            OilType = oilType;
            AnimOilType = oilType;
            // Fresh oil starts at the last frame index of its animation sheet. Type None leaves
            // Intensity at 0.
            if (OilType != Enums.OilType.None)
                Intensity = Textures.GetTotalAnimFrames(Textures.GetOilSheet(AnimOilType,false), false)-1;
        }
    }
}
