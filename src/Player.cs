using System;
using Microsoft.Xna.Framework;
using static OilGame.Enums;

namespace OilGame
{
    //Describes the player model. Everything to do with where the player is and stuff like that can go in here!
    //Note that this doesn't deal with PlayerAction, such as killing or tumble, only where they're going in context of the Map.
    //Tumble animation is dealth in the PlayableLevel class.
    public class Player
    {
        //Where is the player in the map?
        public Location Location { get; set; }

        //The current player action
        public PlayerAction Action { get; set; }

        //Queued decision
        public Decision QueuedDecision { get; set; }

        //How many actions are currently spent on the player's action. 
        public int ActionTime { get; set; }

        //How many lives does the player have left?
        public int Lives { get; set; }

        //How many points does the player have?
        public int Points { get; set; }

        //Which oil does the player have?
        public OilType CurrentOil { get; set; }
        
        //Is the player invincible?
        public int InvincibleTime { get; set; }

        //Does the player have a PowerBall? (especially for walking around with it!)
        public bool PowerBall { get; set; }
        
        //Which direction is the player facing? Determines direction on fire, like when walking off of a ledge.
        public Direction Direction { get; set; }

        //Animation sprites!
        public int AnimationTime { get; set; }
        
        /// <summary>
        /// Unlike the other constructor, this one leaves QueuedDecision at the enum's default
        /// value.
        /// </summary>
        public Player()
        {
            this.Location = new Location();
            CurrentOil = OilType.Normal;
        }

        public Player(Location loc)
        {
            this.Location = loc;
            CurrentOil = OilType.Normal;
            QueuedDecision = Decision.None; //Decisions can go wrong sometimes, so we keep it blank for now.
        }

        /// <summary>
        /// Returns the player's position in section space. While walking or tumbling, it is shifted
        /// toward Direction by the share of the 32-unit step already done.
        /// </summary>
        public SectionPoint GetSectionPoint()
        {
            SectionPoint newLoc = this.Location.ToSectionPoint();
            int x = newLoc.Position.X;
            int y = newLoc.Position.Y;

            if (Action == PlayerAction.Walk || Action == PlayerAction.Tumble)
            {
                if (Direction == Direction.Up || Direction == Direction.None)
                {
                    // Multiplying before dividing keeps the offset, while dividing first would
                    // give 0 until the action ends. For example, ActionTime 5 of 20 gives 32*5/20
                    // = 8. Integer division truncates, and a Globals.ActionTime of 0 throws.
                    Extensions.MoveInDirection(Direction, (32 * ActionTime) / (Globals.ActionTime), ref x, ref y);
                }
                else
                {
                    Extensions.MoveInDirection(Direction, (32 * ActionTime) / (Globals.ActionTime), ref x, ref y);
                }
            }

            newLoc.Position = new Point(x, y);

            return newLoc;
        }
    }
}
