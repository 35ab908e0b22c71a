using System;
using System.IO;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

using OilGame.Blocks;
using OilGame.Floors;

namespace OilGame.Scenes
{
    // This is what happens while the player is playing a level.
    public class PlayableLevel : BasicLevel, IScene
    {
        /* Fields */
        #region Fields

        Enums.GamePhase gamePhase;

        /// <summary>
        /// Random source for the music pick, sound variant choice and shake offsets; it is rebuilt
        /// from randomSeed so its sequence can be reproduced.
        /// </summary>
        Random rand;
        /// <summary>
        /// Seed that rand was built from; SaveReplay writes it on the second line of a replay file
        /// and StartReplay restores it.
        /// </summary>
        int randomSeed;

        /// <summary>
        /// Song number passed to Audio.GetSong, fixed in the constructor in the range 1 to 7;
        /// restarts and the end of a fire stop play it again.
        /// </summary>
        int musicChoice;

        /// <summary>
        /// Player decisions keyed by the IngameTime frame on which they were taken. Only non-None
        /// decisions are stored, and quitting or retrying from the pause menu adds a Cancel at that
        /// frame. In replay mode this list is read instead of the keyboard.
        /// </summary>
        Dictionary<int, Enums.Decision> ActionList;

        /// <summary>
        /// True while this level plays back a replay file: decisions come from ActionList, wins are
        /// not counted, hints never open and menus offer replay navigation.
        /// </summary>
        bool replay;
        /// <summary>
        /// Position of the current replay in the folder listing, already wrapped by the number of
        /// files; NextReplay starts index + 1.
        /// </summary>
        int replayIndex;

        #endregion

        /* Properties */
        #region Properties

        public CheckPoint ActiveCheckPoint { get; set; }
        /// <summary>
        /// Live projectiles; CheckBulletCollision removes them by index while walking the list
        /// backwards.
        /// </summary>
        public List<Projectile> Bullets { get; set; }
        /// <summary>
        /// Live animated effects. Explosion, BigExplosion and Arrive also act on the world once
        /// while their Hitbox is nonzero, and an expired Portal is turned into an Explosion.
        /// </summary>
        public List<Effect> Effects { get; set; }

        // Shaking
        public TimeSpan ShakeTime { get; set; }
        /// <summary>
        /// Shake strength in pixels: each axis offset is rand % ShakeInt - ShakeInt/2, so 8 gives
        /// -4 to 3. It is reset to 0 once ShakeTime has run out.
        /// </summary>
        public int ShakeInt { get; set; }
        /// <summary>
        /// Pixel offset added to every world sprite in Draw; recomputed on each Play frame by
        /// ProcessEffects.
        /// </summary>
        public Vector2 ShakeOffset { get; set; }

        // Gameflow
        public Enums.GamePhase GamePhase
        {
            get { return gamePhase; }
            // Every phase change restarts PhaseTime. Process adds one at the end of the frame, so
            // a phase entered from inside a handler is first handled with PhaseTime 1, while
            // PauseIn, set before the dispatch, is handled with 0 on the same frame.
            set { gamePhase = value;
                  this.PhaseTime = 0; }
        }
        /// <summary>
        /// Frames spent in the current phase; phase handlers and the title and transition drawing
        /// time their delays and animations from it.
        /// </summary>
        public int PhaseTime { get; set; }
        /// <summary>
        /// Frames spent in Play only; it keys ActionList, feeds best time and time played, and
        /// stands still while paused, dying or in menus.
        /// </summary>
        public int IngameTime { get; set; }
        /// <summary>
        /// Frames left during which fire, enemies and projectiles are frozen; StopFire sets it to
        /// 750 and ProcessScore counts it down.
        /// </summary>
        public int FireStopTime { get; set; }

        // Menu
        public IMenu currentMenu { get; set; }

        // Bookkeeping
        public bool EnemyKilled { get; set; }

        // Arrow Key Bookkeeping
        public bool LastDirLeft { get; set; }
        /// <summary>
        /// Side chosen on the vertical axis last frame, reused when Up and Down are both held and
        /// neither was newly pressed.
        /// </summary>
        public bool LastDirUp { get; set; }
        /// <summary>
        /// Whether a vertical key was held last frame; compared with this frame to find which axis
        /// was added most recently.
        /// </summary>
        public bool LastDirVert { get; set; }
        /// <summary>
        /// Whether a horizontal key was held last frame; the horizontal counterpart of LastDirVert.
        /// </summary>
        public bool LastDirHoriz { get; set; }
        /// <summary>
        /// Direction returned last time, repeated when both axes are held and nothing changed this
        /// frame.
        /// </summary>
        public Enums.Decision lastDecision { get; set; }

        #endregion

        /* Constructors */
        #region Constructors

        public PlayableLevel() : base()
        {
            
            // Starts with no checkpoint, no projectiles or effects and no shake; callers in this
            // file run Load on a new instance and then StartLevel.
            ActiveCheckPoint = null;
            Bullets = new List<Projectile>();
            Effects = new List<Effect>();

            ShakeTime = new TimeSpan();        

            // A throwaway Random picks the seed, then rand is rebuilt from that seed so the exact
            // number sequence is known and can be written into a replay.
            rand = new Random();
            randomSeed = rand.Next();
            rand = new Random(randomSeed);

            // Next() % 7 + 1 yields 1 to 7; a draw of 20 gives 20 % 7 = 6, so song 7.
            musicChoice = rand.Next() % 7 + 1;

            ActionList = new Dictionary<int, Enums.Decision>();


            // Arrow Keys
            LastDirUp = false;
            LastDirLeft = false;
            LastDirHoriz = false;
            LastDirVert = false;
            // None means no remembered direction yet, so a frame with both axes held and no change
            // returns None.
            lastDecision = Enums.Decision.None;

        }

        /* Methods */
        #region Methods

        // Start
        public void StartLevel(bool retry)
        {
            // Resets lives and enters Start, whose 100-frame intro runs before Play. A retry keeps
            // the song already playing instead of starting it again, and each call counts one
            // attempt for this level number, which StartReplay takes back.
            this.Player.Lives = Enums.START_LIVES;
            this.GamePhase = Enums.GamePhase.Start;
            currentMenu = null;
            if (!retry)
            {
                MediaPlayer.Play(Audio.GetSong(musicChoice));
            }
            MediaPlayer.Volume = 0.8f;

            Globals.attempts[this.LevelNum]++;
        }
        /// <summary>
        /// Loads a replay for Globals.CurrentLevel in the layout SaveReplay writes: a header whose
        /// second '|' field is the number of decision lines, then the seed, then one
        /// 'frame|decision' line each. index wraps over the listed files, so index 4 with 3 files
        /// loads files[1]. On any read or parse error the decision list is emptied and replay mode
        /// is not switched on.
        /// </summary>
        public void StartReplay(int index)
        {
            string[] files = Directory.GetFiles("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar);
            string file = files[index % files.Length];
            if (File.Exists(file))
            {
                StreamReader r = new StreamReader(file);
                try
                {
                    String[] buffer;
                    // buffer[1] of the header is how many decision lines to read.
                    buffer = r.ReadLine().Split('|');
                    int recLength = buffer[1].ToInt();
                    buffer = r.ReadLine().Split('|');
                    randomSeed = buffer[0].ToInt();
                    // Restoring the recorded seed rebuilds rand so its draws follow the recorded
                    // sequence.
                    rand = new Random(randomSeed);
                    ActionList = new Dictionary<int, Enums.Decision>();
                    // Exactly recLength lines are read; a shorter file makes ReadLine return null,
                    // Split then throws and the catch clears the list.
                    for (int i = 0; i < recLength; i++)
                    {
                        buffer = r.ReadLine().Split('|');
                        // Each line maps a frame to a Decision value; a repeated frame makes Add
                        // throw, which the catch also turns into an empty list.
                        ActionList.Add(buffer[0].ToInt(), (Enums.Decision)buffer[1].ToInt());
                    }
                    this.replay = true;
                    this.replayIndex = index % files.Length;
                    Globals.attempts[this.LevelNum]--; // watching is no attempt: undo StartLevel's count
                    r.Close();

                }
                catch (Exception)
                {
                    // The reader is closed on failure too, and the partly filled list is discarded
                    // so no half-read replay plays.
                    r.Close();
                    ActionList = new Dictionary<int, Enums.Decision>();
                }
            }
        }

        // Updating
        public void Process(GameTime gameTime)
        {
            // Cancel during Play opens the pause. It is tested before the dispatch so
            // ProcessPauseIn runs on this same frame with PhaseTime 0.
            if (this.GamePhase == Enums.GamePhase.Play && Globals.IsKeyPressed(Enums.Decision.Cancel))
            {
                this.GamePhase = Enums.GamePhase.PauseIn;
            }

            // Exactly one phase handler runs per frame, chosen by the phase as it stands after the
            // pause check.
            if (this.GamePhase == Enums.GamePhase.Start)
            {
                ProcessGameStart(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.Play)
            {
                // Order matters within a Play frame: decisions before movement, movement before
                // tile fire so fire growth sees the tile the player is heading into, and
                // ProcessScore last so deaths, wins and pickups judge this frame's final
                // positions.
                ProcessIngameDecisions(gameTime);
                ProcessActions(gameTime);
                ProcessTiles(gameTime);
                ProcessBullets(gameTime);
                ProcessEffects(gameTime);
                ProcessScore(gameTime);
                // IngameTime advances only here, so ActionList keys line up by played frames
                // whatever time is spent paused or in menus.
                this.IngameTime++;
                MediaPlayer.IsRepeating = true;
            }
            else if (this.GamePhase == Enums.GamePhase.PauseIn)
            {
                ProcessPauseIn(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.Pause)
            {
                ProcessPauseMenu(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.PauseOut)
            {
                ProcessPauseOut(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.Dying)
            {
                ProcessDying(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.GameOver)
            {
                ProcessGameOverMenu(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.Winning)
            {
                ProcessWinning(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.GameWon)
            {
                ProcessWinMenu(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.GoToRetry)
            {
                ProcessRestart(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.LeaveLevel)
            {
                ProcessLeaveLevel(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.NextLevel)
            {
                ProcessNextLevel(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.NextReplay)
            {
                ProcessNextReplay(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.HintIn)
            {
                ProcessHintIn(gameTime);
                // The volume is lowered on every HintIn frame and restored on HintOut frames.
                MediaPlayer.Volume = 0.3f;
            }
            else if (this.GamePhase == Enums.GamePhase.Hint)
            {
                ProcessHintMenu(gameTime);
            }
            else if (this.GamePhase == Enums.GamePhase.HintOut)
            {
                ProcessHintOut(gameTime);
                MediaPlayer.Volume = 0.8f;
            }
            else if (this.GamePhase == Enums.GamePhase.ReloadCheckpoint)
            {
                // A checkpoint reload reuses the start countdown: Play resumes once PhaseTime
                // passes 100.
                ProcessGameStart(gameTime);
            }
            // Incremented after the handler, so a phase set during this frame reads 1 on its first
            // handled frame.
            this.PhaseTime++;
        }
        /// <summary>
        /// Holds the level still for 100 frames while DrawTransition slides the black cover away
        /// and DrawTitles spells out the ready text, then hands over to Play.
        /// </summary>
        private void ProcessGameStart(GameTime gameTime)
        {
            if (this.PhaseTime > 100)
            {
                this.GamePhase = Enums.GamePhase.Play;
            }
        }
        /// <summary>
        /// An idle player decides now; a busy player may only queue a different direction, and only
        /// while nothing is queued yet. Enemies decide only when idle and only while no fire stop
        /// runs, so a fire stop freezes them in place.
        /// </summary>
        private void ProcessIngameDecisions(GameTime gameTime)
        {
            // Player
            if (this.Player.Action == Enums.PlayerAction.Idle) // You're not doing something important
                ProcessPlayerDecision(gameTime);
            else if (this.Player.QueuedDecision == Enums.Decision.None)
                ProcessQueueDecision(gameTime);

            // Enemies
            if (this.FireStopTime <= 0)
            {
                foreach (Enemy enemy in this.Enemies)
                {
                    if (enemy.Action == Enums.EnemyAction.Idle)
                    {
                        ProcessEnemyDecision(gameTime, enemy);
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the player's next decision from the replay list or from input, records it when
        /// live, and turns it into an action. It is called for an idle player, after a shot
        /// finishes and at each tile centre reached while walking, and it always clears
        /// QueuedDecision at the end.
        /// </summary>
        private void ProcessPlayerDecision(GameTime gameTime)
        {
            Enums.Decision dec = Enums.Decision.None;

            if (this.replay)
            {
                // A frame with no stored entry means no decision, which below makes the player
                // idle, matching the None decisions that recording skipped.
                if (this.ActionList.ContainsKey(this.IngameTime))
                    dec = this.ActionList[this.IngameTime];
                else
                    dec = Enums.Decision.None;

                // A recorded Cancel marks where the original run was quit from the pause menu;
                // replaying it kills the player so playback ends at that point.
                if (dec == Enums.Decision.Cancel)
                    this.Player.Action = Enums.PlayerAction.BurstDeath;
            }
            else
            {
                // Input priority: a queued direction first, then the action key, then the arrow
                // keys.
                if (this.Player.QueuedDecision != Enums.Decision.None)
                {
                    dec = this.Player.QueuedDecision;
                }
                else if (Globals.IsKeyDown(Enums.Decision.Action))
                {
                    dec = Enums.Decision.Action;
                }
                else
                {
                    dec = GetDirectionFromKeyboard();
                }

                // Only non-None decisions are recorded. Add throws if this IngameTime already has
                // an entry, so recording relies on at most one decision per played frame.
                if (dec != Enums.Decision.None)
                    this.ActionList.Add(this.IngameTime, dec);
            }

            switch (dec)
            {
                case Enums.Decision.Action:
                    // Shooting needs the PowerBall pickup; without it the action key changes
                    // nothing and the current action is kept.
                    if (Player.PowerBall)
                    {
                        Player.Action = Enums.PlayerAction.Shoot;
                        Player.AnimationTime = 0;
                        Player.ActionTime = 0;
                        // The projectile type is the oil type minus one, and CheckBulletCollision
                        // maps it back with type + 1. Its ActionTime of Globals.ActionTime/2 makes
                        // it step every ActionTime/8 frames, twice as often as the walking player.
                        this.Bullets.Add(new Projectile((Enums.ProjectileType)((int)Player.CurrentOil - 1), Player.Location.Section, Player.Location.Position.X, Player.Location.Position.Y, Player.Direction, 8, 8, Globals.ActionTime / 2));
                        Audio.GetSFX(21, 2).Play(0.4f, 0.7f, 0f);
                    }
                    break;
                // Cancel is only recorded or replayed; it has no effect here.
                case Enums.Decision.Cancel:
                    break;
                // Each arrow sets the facing and starts a walk from a fresh ActionTime;
                // ProcessPlayerAction does the stepping and stops the walk if the way is blocked.
                case Enums.Decision.Up:
                    this.Player.Direction = Enums.Direction.Up;
                    this.Player.Action = Enums.PlayerAction.Walk;
                    this.Player.ActionTime = 0;

                    break;
                case Enums.Decision.Down:
                    this.Player.Direction = Enums.Direction.Down;
                    this.Player.Action = Enums.PlayerAction.Walk;
                    this.Player.ActionTime = 0;
                    break;
                case Enums.Decision.Left:
                    this.Player.Direction = Enums.Direction.Left;
                    this.Player.Action = Enums.PlayerAction.Walk;
                    this.Player.ActionTime = 0;
                    break;
                case Enums.Decision.Right:
                    this.Player.Direction = Enums.Direction.Right;
                    this.Player.Action = Enums.PlayerAction.Walk;
                    this.Player.ActionTime = 0;
                    break;
                // No decision stops the player; this is reached at a tile centre with no key held,
                // which is what ends a walk there.
                case Enums.Decision.None:
                    this.Player.Action = Enums.PlayerAction.Idle;
                    this.Player.ActionTime = 0;
                    break;
                default:
                    break;
            }

            // Clearing here consumes the queue even when it was just used, so a queued turn
            // applies exactly once.
            this.Player.QueuedDecision = Enums.Decision.None;

        }
        /// <summary>
        /// Reduces the arrow keys to one direction. Each axis is resolved on its own: with one key
        /// held that key wins; with both held, a key that IsKeyPressed reports this frame wins,
        /// otherwise last frame's side is kept. When both axes are held, the axis that became held
        /// most recently wins; if both were already held, an axis with a press or release this
        /// frame wins, vertical on ties, and with no event the last result is repeated. With no
        /// arrow held, None is returned.
        /// </summary>
        private Enums.Decision GetDirectionFromKeyboard()
        {
            bool left = false;
            bool up = false;
            // Check for failsafes
            bool evalLeft = false;
            bool evalUp = false;
            // Check for deciders
            bool decideHoriz = false;
            bool decideVert = false;

            // Check if Left and Right are even pressed
            if (Globals.IsKeyDown(Enums.Decision.Left) && Globals.IsKeyDown(Enums.Decision.Right))
            {
                // Opposite case: Failsafe is last direction
                if (!Globals.IsKeyPressed(Enums.Decision.Left) && !Globals.IsKeyPressed(Enums.Decision.Right))
                {
                    // Neither key was newly pressed: keep last frame's side so holding both does
                    // not flicker between them.
                    left = LastDirLeft;
                    evalLeft = true;
                }
                // Opposite case: Failsafe is left
                else if (!Globals.IsKeyPressed(Enums.Decision.Right))
                {
                    left = true;
                    evalLeft = true;
                }
                // Opposite case: Failsafe is right
                else if (!Globals.IsKeyPressed(Enums.Decision.Left))
                {
                    left = false;
                    evalLeft = true;
                }
                // Opposite case: Fine, but fail safe to be pressed a second time.
                else
                {
                    // Both pressed on the same frame: right is taken.
                    left = false;
                    evalLeft = true;
                }
            }
            else if (Globals.IsKeyDown(Enums.Decision.Left))
            {
                left = true;
                evalLeft = true;
            }
            else if (Globals.IsKeyDown(Enums.Decision.Right))
            {
                left = false;
                evalLeft = true;
            }
            // Neither case: Don't evaluate this direction
            else
                evalLeft = false;
            // Stored every frame, including false when no horizontal key is held, so a later
            // both-held frame may fall back to right.
            this.LastDirLeft = left;

            // Check if any of the two was just pressed
            if (Globals.IsKeyPressed(Enums.Decision.Left) || Globals.IsKeyReleased(Enums.Decision.Left) || Globals.IsKeyPressed(Enums.Decision.Right) || Globals.IsKeyReleased(Enums.Decision.Right))
                decideHoriz = true;


            // Check if Up and Down are even pressed
            if (Globals.IsKeyDown(Enums.Decision.Up) && Globals.IsKeyDown(Enums.Decision.Down))
            {
                // Opposite case: Failsafe is last direction
                if (!Globals.IsKeyPressed(Enums.Decision.Up) && !Globals.IsKeyPressed(Enums.Decision.Down))
                {
                    up = LastDirUp;
                    evalUp = true;
                }
                // Opposite case: Failsafe is up
                else if (!Globals.IsKeyPressed(Enums.Decision.Down))
                {
                    up = true;
                    evalUp = true;
                }
                // Opposite case: Failsafe is down
                else if (!Globals.IsKeyPressed(Enums.Decision.Up))
                {
                    up = false;
                    evalUp = true;
                }
                // Opposite case: Fine, but fail safe to be pressed a second time.
                else
                {
                    // Both pressed on the same frame: down is taken.
                    up = false;
                    evalUp = true;
                }
            }
            else if (Globals.IsKeyDown(Enums.Decision.Up))
            {
                up = true;
                evalUp = true;
            }
            else if (Globals.IsKeyDown(Enums.Decision.Down))
            {
                up = false;
                evalUp = true;
            }
            // Neither case: Don't evaluate this direction
            else
                evalUp = false;
            this.LastDirUp = up;

            // Check if any of the two was just pressed
            if (Globals.IsKeyPressed(Enums.Decision.Up) || Globals.IsKeyReleased(Enums.Decision.Up) || Globals.IsKeyPressed(Enums.Decision.Down) || Globals.IsKeyReleased(Enums.Decision.Down))
                decideVert = true;

            // Now, to decide which key to go with!
            // If both are pressed,
            Enums.Decision theOneDecision = Enums.Decision.None;
            // Worked example: holding Up, then adding Right. On that frame LastDirVert is true and
            // LastDirHoriz false, so the horizontal axis is chosen and, as left is false, Right is
            // returned. On the next frame both axes were already held and there is no new press or
            // release, so theOneDecision stays None and lastDecision keeps returning Right.
            if (evalUp && evalLeft)
            {
                // Opposite case: If both were pressed this frame, go with vertical
                if (this.LastDirHoriz && this.LastDirVert)
                {
                    // Both axes were already held: only a press or release this frame can switch
                    // axis, and vertical wins when both have one.
                    if (decideHoriz && decideVert)
                        theOneDecision = Enums.Decision.Up;
                    else if (decideVert)
                        theOneDecision = Enums.Decision.Up;
                    else if (decideHoriz)
                        theOneDecision = Enums.Decision.Left;
                    else
                        theOneDecision = Enums.Decision.None;
                }
                // Opposite case: The horizontal was last pressed, so if it's still pressed, go.
                else if (this.LastDirVert)
                {
                    // Only the vertical axis was held last frame, so the horizontal one is newly
                    // added and is taken.
                    theOneDecision = Enums.Decision.Left;
                }
                // Opposite case: The vertical was last pressed, so if it's still pressed, go.
                else if (this.LastDirHoriz)
                {
                    // Only the horizontal axis was held last frame, so the vertical one is newly
                    // added and is taken.
                    theOneDecision = Enums.Decision.Up;
                }
                // Opposite case: Neither was last pressed, bias vertical directions
                else
                {
                    // Neither axis was held last frame and both are now: vertical is taken.
                    theOneDecision = Enums.Decision.Up;
                }
            }
            else if (evalLeft)
                theOneDecision = Enums.Decision.Left;

            else if (evalUp)
                theOneDecision = Enums.Decision.Up;

            // I know, it ruins the logic, but I just find this way more readable and easier.
            else
                theOneDecision = Enums.Decision.Cancel;
            
            // Update variables
            this.LastDirHoriz = evalLeft;
            // Updated after the choice so that next frame compares against this one.
            this.LastDirVert = evalUp;

            // Override previous decision, quick!
            if (theOneDecision == Enums.Decision.Up)
            {
                // Up and Left only mark the chosen axis; the side resolved for that axis decides
                // the direction returned.
                if (up)
                {
                    this.lastDecision = Enums.Decision.Up;
                    return Enums.Decision.Up;
                }
                else
                {
                    this.lastDecision = Enums.Decision.Down;
                    return Enums.Decision.Down;
                }
            }

            if (theOneDecision == Enums.Decision.Left)
            {
                if (left)
                {
                    this.lastDecision = Enums.Decision.Left;
                    return Enums.Decision.Left;
                }
                else
                {
                    this.lastDecision = Enums.Decision.Right;
                    return Enums.Decision.Right;
                }
            }

            // No arrow held: None is returned and also remembered, so a later unchanged both-held
            // frame cannot repeat an old direction.
            if (theOneDecision == Enums.Decision.Cancel)
            {
                this.lastDecision = Enums.Decision.None;
                return Enums.Decision.None;
            }

            // Both axes held with nothing changed: repeat the direction returned last time.
            return this.lastDecision;
        }
        /// <summary>
        /// While the player walks between tile centres, a direction that differs from the current
        /// heading is stored in QueuedDecision and used by ProcessPlayerDecision at the next
        /// decision point. Direction decisions equal the Direction value plus one, hence the + 1 in
        /// the comparison. Once something is queued it is not replaced, since
        /// ProcessIngameDecisions only calls this while the queue is None; a None result leaves the
        /// queue empty.
        /// </summary>
        private void ProcessQueueDecision(GameTime gameTime)
        {
            // Only worry about direction keys
            if (this.Player.Action == Enums.PlayerAction.Walk)
            {
                Enums.Decision dec = Enums.Decision.None;
                dec = GetDirectionFromKeyboard();

                // Queue current direction if moving different way.
                if (dec != (Enums.Decision)((int)Player.Direction + 1))
                    this.Player.QueuedDecision = dec;
                
            }
        } 
        /// <summary>
        /// Gives an idle enemy its next action by type: patrollers walk ahead or turn back, homers
        /// step towards a nearby player along one axis, and hoppers jump two tiles towards a nearby
        /// player after resting. It is called for idle enemies from ProcessIngameDecisions and
        /// again from ProcessEnemyAction the moment a move ends, so enemies keep moving without an
        /// idle frame.
        /// </summary>
        private void ProcessEnemyDecision(GameTime gameTime, Enemy enemy)
        {
            switch (enemy.EnemyType)
            {
                case Enums.EnemyType.Patroller:

                    // A patroller keeps its heading when the next tile has no blocking block, fire
                    // being ignored here, and no enemy stands on or is entering that tile.
                    if (CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, enemy.Direction, false) && IsTileFree(enemy.Location, enemy, enemy.Direction) == true)
                    {
                        // A direction's Decision is its Direction value plus one, and Direction is
                        // recovered as Decision - 1.
                        enemy.Decision = (Enums.Decision)((int)enemy.Direction + 1);
                        enemy.Action = Enums.EnemyAction.Walk;
                        enemy.ActionTime = 0;

                    }
                    else
                    {
                        // Otherwise it turns round: (Direction + 2) % 4 is the reverse heading in
                        // this code's numbering, so Direction 0 gives Decision 3 and new Direction
                        // 2. It starts walking even if the reverse is blocked; ProcessEnemyAction
                        // then drops it back to idle.
                        enemy.Decision = (Enums.Decision)(((int)enemy.Direction + 2) % 4 + 1);
                        enemy.Direction = (Enums.Direction)(enemy.Decision - 1);
                        enemy.Action = Enums.EnemyAction.Walk;
                        enemy.ActionTime = 0;

                        // The enemy's tile position, moved below into the player's section frame
                        // when the enemy is in a neighbouring section, for the turn sound.
                        int enemyX = enemy.Location.Position.X;
                        int enemyY = enemy.Location.Position.Y;

                        // An enemy in a section not linked to the player's section makes no sound.
                        if (Player.Location.Section != enemy.Location.Section)
                        {
                            // GetSectionLink gives the direction of the enemy's section as seen
                            // from the player's, so adding one section size that way puts the
                            // enemy in player coordinates: x 2 in the section to the Right becomes
                            // x 2 + TOTAL_SECTION_X.
                            Enums.Direction link = GetSectionLink(Player.Location.Section, enemy.Location.Section);
                            if (link != Enums.Direction.None)
                            {
                                switch (link)
                                {
                                    case Enums.Direction.Up:
                                        enemyY -= Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Down:
                                        enemyY += Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Left:
                                        enemyX -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.Right:
                                        enemyX += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpLeft:
                                        enemyY -= Enums.TOTAL_SECTION_Y;
                                        enemyX -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpRight:
                                        enemyY -= Enums.TOTAL_SECTION_Y;
                                        enemyX += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownLeft:
                                        enemyY += Enums.TOTAL_SECTION_Y;
                                        enemyX -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownRight:
                                        enemyY += Enums.TOTAL_SECTION_Y;
                                        enemyX += Enums.TOTAL_SECTION_X;
                                        break;
                                    default:
                                        break;
                                }
                                // Distance is in tiles. Volume is (1 - (d/13)^2) / 1.15: about
                                // 0.87 at distance 0 and 0.65 at 6.5, and nothing plays from 13
                                // on. Pitch rises with |dy|/35 and pan follows dx/13, which stays
                                // inside -1 to 1 within that range.
                                Vector2 temp = new Vector2(enemyX - Player.Location.Position.X, enemyY - Player.Location.Position.Y);
                                float length = temp.Length();
                                double volume = (1 - Math.Pow(length / 13.0f, 2)) / 1.15; // An inverse parabola yo
                                if (length < 13.0f)
                                {
                                    Audio.GetSFX(6, 5).Play((float)volume, Math.Abs(temp.Y / 35.0f), (temp.X / 13.0f));
                                }
                            }
                        }
                        else
                        {
                            // Same section: the tile positions can be subtracted directly.
                            Vector2 temp = new Vector2(enemy.Location.Position.X - Player.Location.Position.X, enemy.Location.Position.Y - Player.Location.Position.Y);
                            float length = temp.Length();
                            double volume = (1 - Math.Pow(length / 13.0f, 2)) / 1.15; // An inverse parabola yo
                            if (length < 13.0f)
                            {
                                Audio.GetSFX(6, 5).Play((float)volume, Math.Abs(temp.Y / 35.0f), (temp.X / 13.0f));
                            }
                        }
                    }
                    break;

                case Enums.EnemyType.Homer:
                    // A homer already on the player's tile makes no decision.
                    if (Player.Location.Section == enemy.Location.Section && Player.Location.Position == enemy.Location.Position)
                        break;

                    // homeRange starts 10 tiles up and left of the enemy; as an 80-unit box (20
                    // tiles) it covers offsets -10 to +9. With the enemy at tile 15, units start
                    // at 20: a player at tile 24 (unit 96) overlaps since 96 + 4 > 20 and 20 + 80
                    // > 96, but at tile 25 (unit 100) it does not, as 100 is not above 100.
                    Location homeRange = new Location(enemy.Location.Section, enemy.Location.Position.X - 10, enemy.Location.Position.Y - 10);
                    if (DoHitboxesCollide(homeRange, Player.Location, 80, 4))
                    {
                        // Player coordinates are moved into the enemy's section frame so the
                        // differences give direction and distance across a section edge.
                        int playerX = Player.Location.Position.X;
                        int playerY = Player.Location.Position.Y;
                        int enemyX = enemy.Location.Position.X;
                        int enemyY = enemy.Location.Position.Y;

                        if (Player.Location.Section != enemy.Location.Section)
                        {
                            // Link from the enemy's section, which homeRange shares, to the
                            // player's section; the player's coordinates receive the section
                            // offset.
                            Enums.Direction link = GetSectionLink(homeRange.Section, Player.Location.Section);
                            if (link != Enums.Direction.None)
                            {
                                switch (link)
                                {
                                    case Enums.Direction.Up:
                                        playerY -= Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Down:
                                        playerY += Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Left:
                                        playerX -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.Right:
                                        playerX += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpLeft:
                                        playerY -= Enums.TOTAL_SECTION_Y;
                                        playerX -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpRight:
                                        playerY -= Enums.TOTAL_SECTION_Y;
                                        playerX += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownLeft:
                                        playerY += Enums.TOTAL_SECTION_Y;
                                        playerX -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownRight:
                                        playerY += Enums.TOTAL_SECTION_Y;
                                        playerX += Enums.TOTAL_SECTION_X;
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }

                        // Direction values above 3 are diagonals in this code's numbering; a
                        // diagonal is reduced below to one of its two axes.
                        Enums.Direction xCompareDir = Extensions.DirectionFromPosition(playerX - enemyX, playerY - enemyY);
                        if ((int)xCompareDir > 3)
                        {
                            switch (xCompareDir)
                            {
                                case Enums.Direction.DownLeft:
                                    // Both axes of the diagonal are tested with fire counted as
                                    // blocking. If both are open the larger gap wins: with |dx| 3
                                    // and |dy| 5 this takes Down, and equal gaps take the
                                    // horizontal. If the vertical is closed the horizontal is
                                    // taken, which also covers both being closed; if only the
                                    // horizontal is closed the vertical is taken.
                                    bool dlDown = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Down, true);
                                    bool dlLeft = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Left, true);
                                    if (dlDown && dlLeft)
                                        if (Math.Abs(playerX - enemyX) < Math.Abs(playerY - enemyY))
                                            xCompareDir = Enums.Direction.Down;
                                        else
                                            xCompareDir = Enums.Direction.Left;
                                    else
                                    {
                                        if (!dlDown)
                                            xCompareDir = Enums.Direction.Left;
                                        else if (!dlLeft)
                                            xCompareDir = Enums.Direction.Down;
                                    }

                                    break;


                                // Same resolution as DownLeft, with Up as the vertical side.
                                case Enums.Direction.UpLeft:
                                    bool ulUp = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Up, true);
                                    bool ulLeft = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Left, true);
                                    if (ulUp && ulLeft)
                                        if (Math.Abs(playerX - enemyX) < Math.Abs(playerY - enemyY))
                                            xCompareDir = Enums.Direction.Up;
                                        else
                                            xCompareDir = Enums.Direction.Left;
                                    else
                                    {
                                        if (!ulUp)
                                            xCompareDir = Enums.Direction.Left;
                                        else if (!ulLeft)
                                            xCompareDir = Enums.Direction.Up;
                                    }
                                    break;


                                case Enums.Direction.UpRight:
                                    bool urUp = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Up, true);
                                    bool urRight = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Right, true);
                                    if (urUp && urRight)
                                        if (Math.Abs(playerX - enemyX) < Math.Abs(playerY - enemyY))
                                            xCompareDir = Enums.Direction.Up;
                                        else
                                            xCompareDir = Enums.Direction.Right;
                                    else
                                    {
                                        if (!urUp)
                                            xCompareDir = Enums.Direction.Right;
                                        else if (!urRight)
                                            xCompareDir = Enums.Direction.Up;
                                    }
                                    break;


                                case Enums.Direction.DownRight:
                                    bool drDown = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Down, true);
                                    bool drRight = CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, Enums.Direction.Right, true);
                                    if (drDown && drRight)
                                        if (Math.Abs(playerX - enemyX) < Math.Abs(playerY - enemyY))
                                            xCompareDir = Enums.Direction.Down;
                                        else
                                            xCompareDir = Enums.Direction.Right;
                                    else
                                    {
                                        if (!drDown)
                                            xCompareDir = Enums.Direction.Right;
                                        else if (!drRight)
                                            xCompareDir = Enums.Direction.Down;
                                    }

                                    break;
                                default:
                                    break;
                            }
                        }

                        // The step is taken only if the chosen way is open, fire included, and no
                        // enemy holds or is entering that tile; otherwise the homer stays idle and
                        // is asked again next frame.
                        if (CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, xCompareDir, true) && IsTileFree(enemy.Location, enemy, xCompareDir) == true)
                        {
                            enemy.Decision = (Enums.Decision)((int)xCompareDir + 1);
                            enemy.Direction = (Enums.Direction)(enemy.Decision - 1);
                            enemy.Action = Enums.EnemyAction.Walk;
                            enemy.ActionTime = 0;
                        }
                    }
                    break;
                    

                case Enums.EnemyType.Hopper:
                    // A hopper rests until it has idled for more than four ActionTime periods;
                    // ProcessEnemyAction keeps counting ActionTime while it is idle.
                    if (enemy.Action == Enums.EnemyAction.Idle && enemy.ActionTime > Globals.ActionTime*4)
                    {
                        // Same 20-tile detection square as the homer uses.
                        Location range = new Location(enemy.Location.Section, enemy.Location.Position.X - 10, enemy.Location.Position.Y - 10);
                        if (DoHitboxesCollide(range, Player.Location, 80, 4))
                        {
                            int playerX = Player.Location.Position.X;
                            int playerY = Player.Location.Position.Y;
                            int enemyX = enemy.Location.Position.X;
                            int enemyY = enemy.Location.Position.Y;

                            if (Player.Location.Section != enemy.Location.Section)
                            {
                                Enums.Direction link = GetSectionLink(range.Section, Player.Location.Section);
                                if (link != Enums.Direction.None)
                                {
                                    switch (link)
                                    {
                                        case Enums.Direction.Up:
                                            playerY -= Enums.TOTAL_SECTION_Y;
                                            break;
                                        case Enums.Direction.Down:
                                            playerY += Enums.TOTAL_SECTION_Y;
                                            break;
                                        case Enums.Direction.Left:
                                            playerX -= Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.Right:
                                            playerX += Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.UpLeft:
                                            playerY -= Enums.TOTAL_SECTION_Y;
                                            playerX -= Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.UpRight:
                                            playerY -= Enums.TOTAL_SECTION_Y;
                                            playerX += Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.DownLeft:
                                            playerY += Enums.TOTAL_SECTION_Y;
                                            playerX -= Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.DownRight:
                                            playerY += Enums.TOTAL_SECTION_Y;
                                            playerX += Enums.TOTAL_SECTION_X;
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }

                            Enums.Direction xCompareDir = Extensions.DirectionFromPosition(playerX - enemyX, playerY - enemyY);
                            // A diagonal becomes its dominant axis; the horizontal needs a
                            // strictly larger |dx|, so equal gaps give a vertical jump.
                            if ((int)xCompareDir > 3)
                            {
                                if (Math.Abs(playerX - enemyX) > Math.Abs(playerY - enemyY))
                                {
                                    if (playerX - enemyX > 0)
                                        xCompareDir = Enums.Direction.Right;
                                    else
                                        xCompareDir = Enums.Direction.Left;
                                }
                                else
                                {
                                    if (playerY - enemyY > 0)
                                        xCompareDir = Enums.Direction.Down;
                                    else
                                        xCompareDir = Enums.Direction.Up;
                                }
                            }

                            // Check where the jump will end
                            int xTemp = enemy.Location.Position.X;
                            int yTemp = enemy.Location.Position.Y;
                            // The landing is two whole tiles ahead, carried into a neighbouring
                            // section when it crosses an edge; a landing left without a section
                            // cancels the jump.
                            Extensions.MoveInDirection(xCompareDir, 2, ref xTemp, ref yTemp);
                            Location endLoc = new Location(enemy.Location.Section, xTemp, yTemp);
                            AdjustOutOfSectionLocation(endLoc);

                            // Besides a section for the landing, the jump tests neither blocks,
                            // fire nor other enemies on the landing tile.
                            if (xCompareDir != Enums.Direction.None && endLoc.Section != null)
                            {
                                enemy.Decision = (Enums.Decision)((int)xCompareDir + 1);
                                enemy.Direction = (Enums.Direction)(enemy.Decision - 1);
                                enemy.Action = Enums.EnemyAction.Jump;
                                enemy.ActionTime = 0;

                            }
                            // Leaves the switch once a hopper within range has been handled.
                            break;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Advances the player's current action, then each enemy's unless a fire stop freezes them,
        /// then the checkpoint step.
        /// </summary>
        private void ProcessActions(GameTime gameTime)
        {
            // Player
            ProcessPlayerAction(gameTime);

            // Enemies
            if (this.FireStopTime <= 0)
            {
                foreach (Enemy enemy in this.Enemies)
                {
                    ProcessEnemyAction(gameTime, enemy);
                }
            }

            // Checkpoint
            ProcessCheckPoint(gameTime);
            
        }
        /// <summary>
        /// Moves the player in quarter-tile steps and ends or chains actions. Force floors start a
        /// Tumble at a tile centre, blocked ways end walks and tumbles, a finished shot or a
        /// reached tile centre asks for the next decision, and each step may paint the player's oil
        /// on the tile reached.
        /// </summary>
        private void ProcessPlayerAction(GameTime gameTime)
        {
            // Animation
            this.Player.AnimationTime += 16 / Globals.ActionTime;

            // Check for force issues
            if (this.Player.Location.Section.Tiles[Player.Location.Position.X, Player.Location.Position.Y].Floor.FloorType == Enums.FloorType.ForceDirection)
                if (Player.Location.LocFraction == Point.Zero)
                {
                    // Force floors act only at a tile centre: the floor's direction replaces the
                    // player's and the action becomes Tumble, during which input is not consulted
                    // because decisions and queueing only happen for idle or walking players.
                    Player.Direction = this.Player.Location.Section.Tiles[Player.Location.Position.X, Player.Location.Position.Y].Floor.ForceDirection;
                    Player.Action = Enums.PlayerAction.Tumble;
                }

            // Movement
            if (this.Player.Action == Enums.PlayerAction.Walk || this.Player.Action == Enums.PlayerAction.Tumble)
            {
                // Three stop cases: a walking, non-invincible player stops at blocks or full fire
                // ahead; an invincible walker and a tumbling player stop only at blocks, so they
                // can move into fire. CanMoveThisWay also fails when the player is off the line of
                // travel.
                if ((!CanMoveThisWay(this.Player.Location.Section, this.Player.Location.Position, this.Player.Location.LocFraction.X, this.Player.Location.LocFraction.Y, this.Player.Direction, true) && this.Player.Action == Enums.PlayerAction.Walk && this.Player.InvincibleTime <= 0)
                    || (!CanMoveThisWay(this.Player.Location.Section, this.Player.Location.Position, this.Player.Location.LocFraction.X, this.Player.Location.LocFraction.Y, this.Player.Direction, false) && this.Player.Action == Enums.PlayerAction.Walk && this.Player.InvincibleTime > 0)
                    || (!CanMoveThisWay(this.Player.Location.Section, this.Player.Location.Position, this.Player.Location.LocFraction.X, this.Player.Location.LocFraction.Y, this.Player.Direction, false) && this.Player.Action == Enums.PlayerAction.Tumble))
                {
                    this.Player.Action = Enums.PlayerAction.Idle;
                    this.Player.ActionTime = 0;
                    this.Player.AnimationTime = 0;
                }
                else if (this.Player.Action == Enums.PlayerAction.Tumble)
                {
                    // A tumble ends at the centre of a StopDirection floor tile.
                    if (this.Player.Location.LocFraction == Point.Zero && this.Player.Location.Section.Tiles[Player.Location.Position.X, Player.Location.Position.Y].Floor.FloorType == Enums.FloorType.StopDirection)
                    {
                        this.Player.Action = Enums.PlayerAction.Idle;
                        this.Player.ActionTime = 0;
                        this.Player.AnimationTime = 0;
                    }
                }
            }

            // Action Timing
            this.Player.ActionTime++;
            // A shot holds the player for two ActionTime periods, then the next decision is taken
            // at once.
            if (this.Player.Action == Enums.PlayerAction.Shoot)
            {
                if (this.Player.ActionTime >= Globals.ActionTime*2)
                {
                    this.Player.ActionTime = 0;
                    ProcessPlayerDecision(gameTime);
                }
            }
            else if (this.Player.Action == Enums.PlayerAction.Walk || this.Player.Action == Enums.PlayerAction.Tumble)
            {
                // Walking and tumbling move one fraction unit every ActionTime/4 frames, so a tile
                // of four units takes about one ActionTime; with an ActionTime of 20 that is a
                // step every 5 frames and a tile every 20.
                if (this.Player.ActionTime >= Globals.ActionTime/4)
                {
                    // The fraction is moved, then an overflowing fraction is carried into the
                    // neighbouring tile and a tile past the edge into the neighbouring section.
                    int xTemp = this.Player.Location.LocFraction.X;
                    int yTemp = this.Player.Location.LocFraction.Y;
                    Extensions.MoveInDirection(this.Player.Direction, 1, ref xTemp, ref yTemp);
                    this.Player.Location = new Location(this.Player.Location.Section, this.Player.Location.Position.X, this.Player.Location.Position.Y, xTemp, yTemp);
                    AdjustOutOfTileLocation(this.Player.Location);
                    AdjustOutOfSectionLocation(this.Player.Location);

                    this.Player.ActionTime = 0;

                    // At each tile centre a walking player decides again, so a held key keeps the
                    // walk going and a released one stops it there; tumbles skip this.
                    if (this.Player.Action != Enums.PlayerAction.Tumble)
                        if (this.Player.Location.LocFraction == Point.Zero)
                        {
                            ProcessPlayerDecision(gameTime);
                        }
                    // Change to idle after moving if it's appropriate to do so
                    if (this.Player.Action == Enums.PlayerAction.Idle)
                        this.Player.AnimationTime = 0;

                    // Process tile effects
                    if (this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Oil.OilType != this.Player.CurrentOil)
                        if (this.Player.Location.LocFraction == Point.Zero)
                        {
                            // Only at a tile centre and only when different: the tile takes the
                            // player's current oil, which leaves an oil trail behind the player.
                            this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Oil.OilType = this.Player.CurrentOil;
                        }

                }
            }

        }     
        /// <summary>
        /// Runs an enemy's current action. Walking steps one fraction unit every ActionTime/2
        /// frames, half the player's pace; a jump lands two tiles ahead after two ActionTime
        /// periods; stuck states wait fifty. Whenever an action completes at a tile centre the
        /// enemy is set idle and asked to decide again in the same frame.
        /// </summary>
        private void ProcessEnemyAction(GameTime gameTime, Enemy enemy)
        {
            // Animation
            enemy.AnimationTime += 16 / Globals.ActionTime;
            // A walk into a block stops at once; fire is not checked here, so walking enemies can
            // enter burning tiles.
            if (enemy.Action == Enums.EnemyAction.Walk)
                if (!CanMoveThisWay(enemy.Location.Section, enemy.Location.Position, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y, enemy.Direction, false))
                {
                    enemy.Action = Enums.EnemyAction.Idle;
                    enemy.ActionTime = 0;
                    enemy.AnimationTime = 0;
                }

            // Action Timing
            enemy.ActionTime++;
            if (enemy.Action == Enums.EnemyAction.Walk)
            {
                // (ActionTime * 2) / 4 frames per unit: with an ActionTime of 20, 10 frames per
                // unit and 40 per tile.
                if (enemy.ActionTime >= (Globals.ActionTime * 2) / 4)
                {
                    int xTemp = enemy.Location.LocFraction.X;
                    int yTemp = enemy.Location.LocFraction.Y;
                    Extensions.MoveInDirection(enemy.Direction, 1, ref xTemp, ref yTemp);
                    enemy.Location = new Location(enemy.Location.Section, enemy.Location.Position.X, enemy.Location.Position.Y, xTemp, yTemp);
                    AdjustOutOfTileLocation(enemy.Location);
                    AdjustOutOfSectionLocation(enemy.Location);

                    enemy.ActionTime = 0;

                    if (enemy.Location.LocFraction == Point.Zero)
                    {
                        enemy.Action = Enums.EnemyAction.Idle;
                        ProcessEnemyDecision(gameTime, enemy);
                        // Change to idle after moving if it's appropriate to do so
                        if (enemy.Action == Enums.EnemyAction.Idle)
                            enemy.AnimationTime = 0;

                    }
                }
            }
            else if (enemy.Action == Enums.EnemyAction.Jump)
            {
                if (enemy.ActionTime >= Globals.ActionTime*2)
                {
                    // The jump moves whole tiles rather than the fraction, so only the section
                    // adjustment is needed.
                    int xTemp = enemy.Location.Position.X;
                    int yTemp = enemy.Location.Position.Y;
                    Extensions.MoveInDirection(enemy.Direction, 2, ref xTemp, ref yTemp);
                    enemy.Location = new Location(enemy.Location.Section, xTemp, yTemp);
                    AdjustOutOfSectionLocation(enemy.Location);

                    enemy.ActionTime = 0;

                    if (enemy.Location.LocFraction == Point.Zero)
                    {
                        enemy.Action = Enums.EnemyAction.Idle;
                        ProcessEnemyDecision(gameTime, enemy);
                        // Change to idle after moving if it's appropriate to do so
                        if (enemy.Action == Enums.EnemyAction.Idle)
                            enemy.AnimationTime = 0;
                    }
                }
            }

            else if (enemy.Action == Enums.EnemyAction.SuperSlowStuck ||
                     enemy.Action == Enums.EnemyAction.SlowStuck ||
                     enemy.Action == Enums.EnemyAction.NormalStuck ||
                     enemy.Action == Enums.EnemyAction.SemiFastStuck ||
                     enemy.Action == Enums.EnemyAction.FastStuck ||
                     enemy.Action == Enums.EnemyAction.SuperFastStuck)
            {
                // All listed stuck states wait the same 50 ActionTime periods here; InstantStuck
                // is not in the list, so this method does not release an enemy from it.
                if (enemy.ActionTime >= Globals.ActionTime * 50)
                {
                    enemy.ActionTime = 0;
                    // Release only happens at a tile centre; CheckBulletCollision snaps a stuck
                    // enemy onto its nearest tile when the shot hits.
                    if (enemy.Location.LocFraction == Point.Zero)
                    {
                        enemy.Action = Enums.EnemyAction.Idle;
                        ProcessEnemyDecision(gameTime, enemy);
                        // Change to idle after moving if it's appropriate to do so
                        if (enemy.Action == Enums.EnemyAction.Idle)
                            enemy.AnimationTime = 0;
                    }
                }
            }
        }
        private void ProcessCheckPoint(GameTime gameTime)
        {
        }

        /// <summary>
        /// Steps a copy of the player's location backwards, against the facing, one fraction unit
        /// at a time until it reaches a tile centre, at most four steps. It returns true when that
        /// tile, the one being left, burns at full intensity, so a player partly out of a burning
        /// tile still dies; a copy that reaches no centre gives false.
        /// </summary>
        public bool IsRunningAwayFromTouchingFire()
        {
            Location check = new Location(this.Player.Location.Section, this.Player.Location.Position.X, this.Player.Location.Position.Y, this.Player.Location.LocFraction.X, this.Player.Location.LocFraction.Y);

            for (int i = 0; i < 4; i++)
            {
                // Already at a centre, the tile checked is the player's own.
                if (check.LocFraction == Point.Zero)
                    break;
                int x = check.LocFraction.X;
                int y = check.LocFraction.Y;
                // (Direction + 2) % 4 is the reverse heading, as in the patroller turn.
                Extensions.MoveInDirection((Enums.Direction)(((int)this.Player.Direction + 2) % 4), 1, ref x, ref y);
                check = new Location(check.Section, check.Position.X, check.Position.Y, x, y);
                AdjustOutOfTileLocation(check);
                AdjustOutOfSectionLocation(check);
            }

            if (check.LocFraction != Point.Zero)
                return false;

            if (check.Section.Tiles[check.Position.X, check.Position.Y].FireIntensity >= Enums.MAX_FIRE_INTENSITY)
                return true;

            return false;
        }

        /// <summary>
        /// Same walk as IsRunningAwayFromTouchingFire, but forwards: returns the tile the player is
        /// entering, the player's own tile when at a centre, or null when no centre is reached.
        /// ProcessTiles passes it to CheckTileFireGrow, which halves oil-driven growth on that
        /// tile.
        /// </summary>
        public Tile GetRunningToTile()
        {
            Location check = new Location(this.Player.Location.Section, this.Player.Location.Position.X, this.Player.Location.Position.Y, this.Player.Location.LocFraction.X, this.Player.Location.LocFraction.Y);

            for (int i = 0; i < 4; i++)
            {
                if (check.LocFraction == Point.Zero)
                    break;
                int x = check.LocFraction.X;
                int y = check.LocFraction.Y;
                Extensions.MoveInDirection(this.Player.Direction, 1, ref x, ref y);
                check = new Location(check.Section, check.Position.X, check.Position.Y, x, y);
                AdjustOutOfTileLocation(check);
                AdjustOutOfSectionLocation(check);
            }

            if (check.LocFraction != Point.Zero)
                return null;

            return check.Section.Tiles[check.Position.X, check.Position.Y];
        }

        /// <summary>
        /// Finds the tile an enemy is moving into. Unlike the player version, a walking enemy
        /// standing exactly at a centre is still stepped forward on the first pass, since a walk
        /// just started there heads for the next tile; a missing section also gives null.
        /// IsTileFree uses it to keep two enemies from entering one tile.
        /// </summary>
        public Tile GetEnemyRunningToTile(Enemy enemy)
        {
            Location check = new Location(enemy.Location.Section, enemy.Location.Position.X, enemy.Location.Position.Y, enemy.Location.LocFraction.X, enemy.Location.LocFraction.Y);

            for (int i = 0; i < 4; i++)
            {
                if (check.LocFraction == Point.Zero && (i > 0 || enemy.Action != Enums.EnemyAction.Walk)) // Check special condition: Just jumped to the tile!
                    break;
                int x = check.LocFraction.X;
                int y = check.LocFraction.Y;
                Extensions.MoveInDirection(enemy.Direction, 1, ref x, ref y);
                check = new Location(check.Section, check.Position.X, check.Position.Y, x, y);
                AdjustOutOfTileLocation(check);
                AdjustOutOfSectionLocation(check);
            }

            if (check.LocFraction != Point.Zero)
                return null;
            if (check.Section == null)
                return null;

            return check.Section.Tiles[check.Position.X, check.Position.Y];
        }

        /// <summary>
        /// Tests whether the tile ahead in dir can be entered. Vertical moves need fracX 0 and
        /// horizontal ones fracY 0, so turns only happen on a tile line. The fraction is then
        /// stepped until it wraps back to 0, which lands on the corner of the next tile; no section
        /// there fails. The 4-unit box at that corner, exactly the next tile, fails on a blocking
        /// block and, with checkFire, on full fire.
        /// </summary>
        public bool CanMoveThisWay(LevelSection section, Point position, int fracX, int fracY, Enums.Direction dir, bool checkFire)
        {
            if (dir == Enums.Direction.Up || dir == Enums.Direction.Down)
            {
                if (fracX != 0)
                    return false;
            }
            else if (dir == Enums.Direction.Left || dir == Enums.Direction.Right)
                if (fracY != 0)
                    return false;


            // Example: from fracX 2 moving right the loop steps to 3, then 4 wraps into the next
            // tile at 0 and the loop ends.
            Location check = new Location(section, position.X, position.Y, fracX, fracY);
            // Move up to the end of the tile
            do
            {
                Extensions.MoveInDirection(dir, 1, ref fracX, ref fracY);
                check = new Location(section, position.X, position.Y, fracX, fracY);
                // Only the tile carry happens inside the loop; the section carry is applied once
                // the boundary is reached.
                AdjustOutOfTileLocation(check);
            } while (check.LocFraction.X != 0 || check.LocFraction.Y != 0);
            
            AdjustOutOfSectionLocation(check);

            if (check.Section != null)
            {
                if (checkFire)
                    return !CheckIntrudedTiles(check, 4, 
                        delegate(Location tileLoc)
                        {
                            Tile thisTile = tileLoc.Section.Tiles[tileLoc.Position.X, tileLoc.Position.Y];
                            // Full-intensity fire counts as a wall only when checkFire is set.
                            return (thisTile.Block.BlocksPlayer || thisTile.FireIntensity >= Enums.MAX_FIRE_INTENSITY);
                        }
                        );
                else
                    return !CheckIntrudedTiles(check, 4,
                        delegate(Location tileLoc)
                        {
                            Tile thisTile = tileLoc.Section.Tiles[tileLoc.Position.X, tileLoc.Position.Y];
                            return thisTile.Block.BlocksPlayer;
                        }
                        );
            }
            else
                return false;
        }

        /// <summary>
        /// Looks one whole tile ahead in dir, carried into the neighbouring section, and asks the
        /// other overload whether that tile is free.
        /// </summary>
        private bool IsTileFree(Location loc, Enemy thisEnemy, Enums.Direction dir)
        {
            int xTemp = loc.Position.X;
            int yTemp = loc.Position.Y;
            Extensions.MoveInDirection(dir, 1, ref xTemp, ref yTemp);
            Location check = new Location(loc.Section, xTemp, yTemp);
            AdjustOutOfSectionLocation(check);
            if (loc.Section != null)
                return IsTileFree(check, thisEnemy);
            return false;
        }
        /// <summary>
        /// A tile is taken when any enemy, this one included, is entering it, or another enemy
        /// stands on it. For an idle enemy at a tile centre GetEnemyRunningToTile returns its own
        /// tile, so its own entry does not block the tile ahead.
        /// </summary>
        private bool IsTileFree(Location loc, Enemy thisEnemy)
        {
            foreach (Enemy otherEnemy in this.Enemies)
            {
                if (this.GetEnemyRunningToTile(otherEnemy) == loc.Section.Tiles[loc.Position.X, loc.Position.Y])
                    return false;
                else if (otherEnemy != thisEnemy && otherEnemy.Location.Section.Tiles[otherEnemy.Location.Position.X, otherEnemy.Location.Position.Y] == loc.Section.Tiles[loc.Position.X, loc.Position.Y])
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Visits a hitbox-by-hitbox grid of fraction units starting at loc, column by column, and
        /// returns true as soon as a point's tile matches method or lies outside any section. With
        /// hitbox 4 and loc at a tile corner all sixteen points fall in that one tile; from
        /// fraction (2,0) the grid would also reach the next tile.
        /// </summary>
        private bool CheckIntrudedTiles(Location loc, int hitbox, TileCheckMethod method)
        {
            // loc is the top-left corner
            for (int i = 0; i < hitbox; i++)
            { 
                for (int j = 0; j < hitbox; j++)
                {
                    AdjustOutOfTileLocation(loc);
                    AdjustOutOfSectionLocation(loc);
                    if (loc.Section != null)
                    {
                        if (method(loc))
                            return true;
                    }
                    else
                        return true;
                    
                    // Next unit down; the adjust calls at the top of the loop carry it into the
                    // next tile or section.
                    loc = new Location(loc.Section, loc.Position.X, loc.Position.Y, loc.LocFraction.X, loc.LocFraction.Y + 1);

                }
                // Next column: one unit right and back up by hitbox units to the top row.
                loc = new Location(loc.Section, loc.Position.X, loc.Position.Y, loc.LocFraction.X + 1, loc.LocFraction.Y - hitbox);
            }
            return false;
        }
        /// <summary>
        /// Predicate over one tile location, used by CheckIntrudedTiles.
        /// </summary>
        private delegate bool TileCheckMethod(Location loc);

        public bool IsPlayerIntrudingTile(Location loc)
        {
            return false;
        }

        /// <summary>
        /// Calls method on each tile of a tileHitbox-by-tileHitbox square whose top-left tile is
        /// loc, skipping tiles outside any section. tileHitbox counts tiles: an explosion's Hitbox
        /// of 12 units gives 12 / 4 = 3, and starting one tile up and left of the centre makes a 3
        /// by 3 square around it.
        /// </summary>
        private void AffectTilesInRange(Location loc, int tileHitbox, TileEffectMethod method)
        {
            // loc is the top-left corner
            for (int i = 0; i < tileHitbox; i++)
            {
                for (int j = 0; j < tileHitbox; j++)
                {
                    // A fresh copy is adjusted, so loc itself keeps counting from the original
                    // corner even past a section edge.
                    Location tileLoc = new Location(loc.Section, loc.Position.X, loc.Position.Y, loc.LocFraction.X, loc.LocFraction.Y);
                    AdjustOutOfSectionLocation(tileLoc);

                    if (tileLoc.Section != null)
                        method(tileLoc);

                    loc = new Location(loc.Section, loc.Position.X, loc.Position.Y + 1);

                }
                // Next column, back to the top row.
                loc = new Location(loc.Section, loc.Position.X + 1, loc.Position.Y - tileHitbox);
            }
        }
        private delegate void TileEffectMethod(Location loc);

        /// <summary>
        /// Axis-aligned overlap test in fraction units (tile * 4 + fraction), with boxes of hitbox1
        /// and hitbox2 units from each location's corner. loc2 is shifted by a whole section when
        /// it lies in an adjacent section; sections with no link never collide. Touching edges do
        /// not count: a box ending at unit 100 and one starting at 100 miss.
        /// </summary>
        private bool DoHitboxesCollide(Location loc1, Location loc2, int hitbox1, int hitbox2)
        {
            int otherX = 0;
            int otherY = 0;
            int myX = 0;
            int myY = 0;

            if (loc1.Section != loc2.Section)
            {
                Enums.Direction link = GetSectionLink(loc1.Section, loc2.Section);
                if (link == Enums.Direction.None)
                    return false;
                switch (link)
                {
                    case Enums.Direction.Up:
                        otherY -= Enums.TOTAL_SECTION_Y * 4;
                        break;
                    case Enums.Direction.Down:
                        otherY += Enums.TOTAL_SECTION_Y * 4;
                        break;
                    case Enums.Direction.Left:
                        otherX -= Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.Right:
                        otherX += Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.UpLeft:
                        otherY -= Enums.TOTAL_SECTION_Y * 4;
                        otherX -= Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.UpRight:
                        otherY -= Enums.TOTAL_SECTION_Y * 4;
                        otherX += Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.DownLeft:
                        otherY += Enums.TOTAL_SECTION_Y * 4;
                        otherX -= Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.DownRight:
                        otherY += Enums.TOTAL_SECTION_Y * 4;
                        otherX += Enums.TOTAL_SECTION_X * 4;
                        break;
                    default:
                        break;
                }
            }

            // Four fraction units per tile: tile 5 with fraction 2 is unit 22.
            myX += loc1.Position.X * 4 + loc1.LocFraction.X;
            myY += loc1.Position.Y * 4 + loc1.LocFraction.Y;
            otherX += loc2.Position.X * 4 + loc2.LocFraction.X;
            otherY += loc2.Position.Y * 4 + loc2.LocFraction.Y;

            if (otherX + hitbox2 > myX && myX + hitbox1 > otherX &&
                otherY + hitbox2 > myY && myY + hitbox1 > otherY)
                return true;

            return false;
        }
        /// <summary>
        /// Stricter overlap: each box must reach past the middle of the other. With two 4-unit
        /// boxes this means both |dx| and |dy| under 2 units, less than half a tile apart; a gap of
        /// 1 unit hits and 2 does not.
        /// </summary>
        private bool DoHitboxesCollideCenters(Location loc1, Location loc2, int hitbox1, int hitbox2)
        {
            int otherX = 0;
            int otherY = 0;
            int myX = 0;
            int myY = 0;

            if (loc1.Section != loc2.Section)
            {
                Enums.Direction link = GetSectionLink(loc1.Section, loc2.Section);
                if (link == Enums.Direction.None)
                    return false;
                switch (link)
                {
                    case Enums.Direction.Up:
                        otherY -= Enums.TOTAL_SECTION_Y * 4;
                        break;
                    case Enums.Direction.Down:
                        otherY += Enums.TOTAL_SECTION_Y * 4;
                        break;
                    case Enums.Direction.Left:
                        otherX -= Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.Right:
                        otherX += Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.UpLeft:
                        otherY -= Enums.TOTAL_SECTION_Y * 4;
                        otherX -= Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.UpRight:
                        otherY -= Enums.TOTAL_SECTION_Y * 4;
                        otherX += Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.DownLeft:
                        otherY += Enums.TOTAL_SECTION_Y * 4;
                        otherX -= Enums.TOTAL_SECTION_X * 4;
                        break;
                    case Enums.Direction.DownRight:
                        otherY += Enums.TOTAL_SECTION_Y * 4;
                        otherX += Enums.TOTAL_SECTION_X * 4;
                        break;
                    default:
                        break;
                }
            }

            myX += loc1.Position.X * 4 + loc1.LocFraction.X;
            myY += loc1.Position.Y * 4 + loc1.LocFraction.Y;
            otherX += loc2.Position.X * 4 + loc2.LocFraction.X;
            otherY += loc2.Position.Y * 4 + loc2.LocFraction.Y;

            if (otherX + hitbox2 > myX + hitbox1 / 2 && myX + hitbox1 > otherX + hitbox2 / 2 &&
                otherY + hitbox2 > myY + hitbox1 / 2 && myY + hitbox1 > otherY + hitbox2 / 2)
                return true;

            return false;
        }

        /// <summary>
        /// Rounds a location to the nearest tile: a fraction of 2 or more moves to the next tile on
        /// that axis, so tile (5,5) with fraction (3,1) becomes tile (6,5).
        /// </summary>
        private Location GetClosestLocation(Location loc)
        {
            int newX = loc.Position.X;
            int newY = loc.Position.Y;

            if (loc.LocFraction.X >= 2)
                newX += 1;
            if (loc.LocFraction.Y >= 2)
                newY += 1;

            Location l = new Location(loc.Section, newX, newY);
            AdjustOutOfSectionLocation(loc);
            return l;
        }

        /// <summary>
        /// Updates every tile of every section in two passes. The first animates oil and grows
        /// existing fires; the second spreads fire and runs floor and block logic. Spread only
        /// follows full-intensity neighbours and a newly lit tile starts at 0, so fire spread in
        /// pass two cannot spread further in the same frame.
        /// </summary>
        private void ProcessTiles(GameTime gameTime)
        {
            // Computed once per frame and shared by every tile update.
            Tile runTile = GetRunningToTile();
            foreach (LevelSection section in this.LevelChunks)
            {
                for (int y = 0; y < Enums.TOTAL_SECTION_Y; y++)
                {
                    for (int x = 0; x < Enums.TOTAL_SECTION_X; x++)
                    {
                        ProcessTile(gameTime, section, x, y, runTile);
                    }
                }
            }
            foreach (LevelSection section in this.LevelChunks)
            {
                for (int y = 0; y < Enums.TOTAL_SECTION_Y; y++)
                {
                    for (int x = 0; x < Enums.TOTAL_SECTION_X; x++)
                    {
                        ProcessTileAftermath(gameTime, section, x, y);
                    }
                }
            }
        }
        /// <summary>
        /// Oil animation always runs; fire growth pauses during a fire stop.
        /// </summary>
        private void ProcessTile(GameTime gameTime, LevelSection section, int x, int y, Tile playerTile)
        {
            this.CheckTileOil(gameTime, section, x, y);
            if (this.FireStopTime <= 0)
                this.CheckTileFireGrow(gameTime, section, x, y, playerTile);
        }
        /// <summary>
        /// Spread and the floor and block tile logic both pause during a fire stop.
        /// </summary>
        private void ProcessTileAftermath(GameTime gameTime, LevelSection section, int x, int y)
        {
            if (this.FireStopTime <= 0)
            {
                this.CheckTileFireSpread(gameTime, section, x, y);
                this.CheckTileType(gameTime, section, x, y);
            }
        }
        /// <summary>
        /// Keeps the drawn oil, AnimOilType and Intensity (DrawTile's frame index), in step with
        /// the tile's OilType. New oil shows at once and its Intensity climbs one frame per update
        /// to the sheet's last frame; removed oil counts Intensity down to 0 before the drawn type
        /// is cleared, so it fades out. Switching between two oil types swaps the drawn type at
        /// once and keeps the current Intensity.
        /// </summary>
        private void CheckTileOil(GameTime gameTime, LevelSection section, int x, int y)
        {
            Tile currentTile = section.Tiles[x, y];

            if (currentTile.Oil.OilType != currentTile.Oil.AnimOilType)
            {
                if (currentTile.Oil.OilType == Enums.OilType.None)
                {
                    // Erase
                    if (currentTile.Oil.Intensity > 0)
                        currentTile.Oil.Intensity--;
                    else
                        currentTile.Oil.AnimOilType = currentTile.Oil.OilType;
                }
                else
                {
                    // Start a new oil
                    if (currentTile.Oil.AnimOilType == Enums.OilType.None)
                        currentTile.Oil.AnimOilType = currentTile.Oil.OilType;
                    else
                        currentTile.Oil.AnimOilType = currentTile.Oil.OilType;
                }
            }
            else
            {
                // Capped at the oil sheet's last frame: with 6 frames Intensity stops at 5.
                if (currentTile.Oil.AnimOilType != Enums.OilType.None)
                    if (currentTile.Oil.Intensity < Textures.GetTotalAnimFrames(Textures.GetOilSheet(currentTile.Oil.AnimOilType, false), false) - 1)
                        currentTile.Oil.Intensity++;
            }
        }
        /// <summary>
        /// Fire is -1 when absent and climbs from 0 to MAX_FIRE_INTENSITY. Each frame it gains
        /// MAX_FIRE_INTENSITY / IgnitionTime from a burnable block plus the oil's ignition amount,
        /// halved on the tile the player is entering; a fire that gains nothing goes out. A full
        /// fire burns fuel instead while the player does not overlap it: block fuel first, then
        /// floor fuel, then it dies leaving a Wisp unless the floor retains fire.
        /// </summary>
        private void CheckTileFireGrow(GameTime gameTime, LevelSection section, int x, int y, Tile playerTile)
        {
            Tile currentTile = section.Tiles[x, y];

            if (currentTile.FireIntensity > -1) // This tile is on fire!
            {
                if (currentTile.FireIntensity < Enums.MAX_FIRE_INTENSITY)
                {
                    int before = currentTile.FireIntensity;

                    // Integer division: with a maximum of 1000 and an IgnitionTime of 40 the block
                    // adds 25 per frame and reaches full fire in 40 frames.
                    if (currentTile.Block.IgnitionTime > 0)
                        currentTile.FireIntensity += Enums.MAX_FIRE_INTENSITY / currentTile.Block.IgnitionTime;

                    // On the tile the player is entering oil adds only half, slowing the fire
                    // there, and a crackle plays with volume intensity / 750 clamped to 0..1 and
                    // pitch falling as -intensity / 1000.
                    if (playerTile == currentTile)
                    {
                        currentTile.FireIntensity += Tile.GetOilIgnitionTime(currentTile.Oil.OilType) / 2;
                        Audio.GetSFX(23, 2).Play(MathHelper.Clamp(currentTile.FireIntensity / 750.0f, 0.0f, 1.0f), -currentTile.FireIntensity / 1000.0f, 0);
                    }
                    else
                        currentTile.FireIntensity += Tile.GetOilIgnitionTime(currentTile.Oil.OilType);

                    // No growth at all means nothing on the tile can feed the fire, so it goes out
                    // rather than sitting at a fixed level.
                    if (before == currentTile.FireIntensity)
                    {
                        currentTile.FireIntensity = -1;
                    }
                    
                    if (currentTile.FireIntensity >= Enums.MAX_FIRE_INTENSITY)
                    {
                        // Clamped so an overshoot, such as 990 + 25 with a maximum of 1000, stays
                        // at the maximum.
                        currentTile.FireIntensity = Enums.MAX_FIRE_INTENSITY;
                        if (this.Player.Location.Section != section)
                        {

                            // x and y are reused from here as the tile position in the player's
                            // section frame; they are not used as indices afterwards.
                            Enums.Direction link = this.GetSectionLink(this.Player.Location.Section, section);
                            if (link != Enums.Direction.None)
                            {
                                switch (link)
                                {
                                    case Enums.Direction.Up:
                                        y -= Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Down:
                                        y += Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Left:
                                        x -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.Right:
                                        x += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpLeft:
                                        y -= Enums.TOTAL_SECTION_Y;
                                        x -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpRight:
                                        y -= Enums.TOTAL_SECTION_Y;
                                        x += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownLeft:
                                        y += Enums.TOTAL_SECTION_Y;
                                        x -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownRight:
                                        y += Enums.TOTAL_SECTION_Y;
                                        x += Enums.TOTAL_SECTION_X;
                                        break;
                                    default:
                                        break;
                                }
                                // Linear falloff in tiles: volume (20 - d) / 20 gives 0.5 at 10
                                // tiles and nothing from 20 on; pan is dx / 20.
                                Vector2 temp = new Vector2(x - this.Player.Location.Position.X, y - this.Player.Location.Position.Y);
                                float length = temp.Length();
                                if (length < 20.0f)
                                {
                                    Audio.GetSFX(4, 0).Play((20.0f - length) / 20.0f, 0, temp.X / 20.0f);
                                }
                            }
                        }
                        else
                        {
                            Vector2 temp = new Vector2(x - this.Player.Location.Position.X, y - this.Player.Location.Position.Y);
                            float length = temp.Length();
                            if (length < 20.0f)
                            {
                                Audio.GetSFX(4, 0).Play((20.0f - length) / 20.0f, 0, temp.X / 20.0f);
                            }
                        }
                    }
                }
                else
                {
                    if (currentTile.FireIntensity > Enums.MAX_FIRE_INTENSITY)
                        currentTile.FireIntensity = Enums.MAX_FIRE_INTENSITY;

                    // While the player overlaps the tile it stays at full fire but burns no fuel;
                    // once the player is clear the tile's oil is consumed and fuel starts burning.
                    if (!DoHitboxesCollide(this.Player.Location, new Location(section, x, y), 4, 4))
                    {
                        currentTile.Oil.OilType = Enums.OilType.None;
                        // Block fuel burns first: 1 per frame on Easy, 2 on Normal, 4 on Hard;
                        // floor fuel below burns at the same rates.
                        if (currentTile.Block.FuelPoints > 0)
                        {
                            if (Globals.DifficultySetting == Enums.Difficulty.Easy)
                                currentTile.Block.FuelPoints--;
                            if (Globals.DifficultySetting == Enums.Difficulty.Normal)
                                currentTile.Block.FuelPoints -= 2;
                            if (Globals.DifficultySetting == Enums.Difficulty.Hard)
                                currentTile.Block.FuelPoints -= 4;
                        }
                        else
                        {
                            if (currentTile.Floor.FloorType == Enums.FloorType.RetainFire)
                            {
                                // Doesn't burn out, stay on forever
                            }
                            else if (currentTile.Floor.FloorFuel > 0)
                            {
                                if (Globals.DifficultySetting == Enums.Difficulty.Easy)
                                    currentTile.Floor.FloorFuel--;
                                if (Globals.DifficultySetting == Enums.Difficulty.Normal)
                                    currentTile.Floor.FloorFuel -= 2;
                                if (Globals.DifficultySetting == Enums.Difficulty.Hard)
                                    currentTile.Floor.FloorFuel -= 4;
                            }
                            else
                            {
                                // With no fuel left the floor fuel is refilled for any later fire,
                                // the fire goes out and a Wisp effect marks the spot.
                                currentTile.Floor.FloorFuel = currentTile.Floor.MaxFloorFuel;
                                currentTile.FireIntensity = -1;
                                Effects.Add(new Effect(Enums.EffectType.Wisp, section, x, y, Globals.ActionTime * 2, Globals.ActionTime * 8, 0));
                            }
                        }

                    }


                }

            }
        }
        /// <summary>
        /// An unlit tile that can burn catches at intensity 0 when a neighbour it accepts fire from
        /// is at full intensity; CheckTileFireGrow raises it on later frames.
        /// </summary>
        private void CheckTileFireSpread(GameTime gameTime, LevelSection section, int x, int y)
        {
            Tile currentTile = section.Tiles[x, y];


            if (currentTile.FireIntensity <= -1)
            {
                if (IsFlammable(section, x, y) == true)
                {
                    if (HasNeighboringFire(section, x, y) == true)
                    {
                        currentTile.FireIntensity = 0;
                    }
                }
            }

        }
        /// <summary>
        /// Any oil, or a block with a positive IgnitionTime, makes a tile flammable.
        /// </summary>
        private bool IsFlammable(LevelSection section, int x, int y)
        {
            Tile currentTile = section.Tiles[x, y];
            if (currentTile.Oil.OilType != Enums.OilType.None)
                return true;
            else if (currentTile.Block.IgnitionTime > 0)
                return true;
            return false;
        }
        /// <summary>
        /// Blocks with no FlammableDirection take fire from any of the Direction values 0 to 3;
        /// other blocks only from the neighbour in their FlammableDirection.
        /// </summary>
        private bool HasNeighboringFire(LevelSection section, int x, int y)
        {
            Tile currentTile = section.Tiles[x, y];

            if (currentTile.Block.FlammableDirection == Enums.Direction.None)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (CanNeighboringTileSpreadFire(section, x, y, (Enums.Direction)i))
                        return true;
                }
                return false;
            }
            else
                return CanNeighboringTileSpreadFire(section, x, y, currentTile.Block.FlammableDirection);
        }
        /// <summary>
        /// Steps one tile in dir and reads that tile, crossing into the adjacent section when the
        /// step leaves this one; a missing neighbour section in that direction gives false.
        /// </summary>
        private bool CanNeighboringTileSpreadFire(LevelSection section, int x, int y, Enums.Direction dir)
        {
            Extensions.MoveInDirection(dir, 1, ref x, ref y);
            if (x < 0 || x >= Enums.TOTAL_SECTION_X)
            {
                if (section.AdjacentSegments[(int)dir] == null)
                    return false;
                // Moving back by a whole section size in the reverse direction wraps the
                // coordinate: x -1 after a step Left becomes TOTAL_SECTION_X - 1 in the left
                // neighbour.
                Extensions.MoveInDirection((Enums.Direction)(((int)dir + 2) % 4), Enums.TOTAL_SECTION_X, ref x, ref y);
                section = section.AdjacentSegments[(int)dir];
            }
            if (y < 0 || y >= Enums.TOTAL_SECTION_Y)
            {
                if (section.AdjacentSegments[(int)dir] == null)
                    return false;
                Extensions.MoveInDirection((Enums.Direction)(((int)dir + 2) % 4), Enums.TOTAL_SECTION_Y, ref x, ref y);
                section = section.AdjacentSegments[(int)dir];
            }

            Tile currentTile = section.Tiles[x, y];
 
            if (currentTile.FireIntensity >= Enums.MAX_FIRE_INTENSITY)
                return true;
            return false;
        }
        /// <summary>
        /// Lets the floor and then the block run their own per-frame behaviour, given this level
        /// and the tile's location.
        /// </summary>
        private void CheckTileType(GameTime gameTime, LevelSection section, int x, int y)
        {
            Tile currentTile = section.Tiles[x, y];
            currentTile.Floor.ProcessTile(gameTime, this, new Location(section, x, y));
            currentTile.Block.ProcessTile(gameTime, this, new Location(section, x, y));
        }
        /// <summary>
        /// Moves each projectile one fraction unit every ActionTime / 4 of its own frames and
        /// counts the units in CurrentRange; during a fire stop nothing moves and no collisions are
        /// resolved.
        /// </summary>
        private void ProcessBullets(GameTime gameTime)
        {
            foreach (Projectile bullet in this.Bullets)
            {
                if (FireStopTime <= 0)
                {
                    bullet.CurrentTime++;
                    if (bullet.CurrentTime >= bullet.ActionTime / 4)
                    {
                        int xTemp = bullet.Location.LocFraction.X;
                        int yTemp = bullet.Location.LocFraction.Y;
                        Extensions.MoveInDirection(bullet.Direction, 1, ref xTemp, ref yTemp);
                        bullet.Location = new Location(bullet.Location.Section, bullet.Location.Position.X, bullet.Location.Position.Y, xTemp, yTemp);
                        AdjustOutOfTileLocation(bullet.Location);
                        AdjustOutOfSectionLocation(bullet.Location);
                        // CurrentRange counts fraction units travelled; CheckBulletCollision
                        // compares it with LastingRange.
                        bullet.CurrentTime = 0;
                        bullet.CurrentRange++;
                    }
                }
            }
            if (FireStopTime > 0)
                return;
            CheckBulletCollision(gameTime);
        }
        /// <summary>
        /// Resolves each projectile once per frame, walking backwards so RemoveAt never shifts an
        /// unvisited item. In order: a FireArrow out of range lights its tile; a spent projectile
        /// is removed with a landing sound; one without a section is dropped; one at a blocking
        /// tile centre lights or oils it and is removed; otherwise arrows hit the player or enemies
        /// and oil shots stick enemies.
        /// </summary>
        private void CheckBulletCollision(GameTime gameTime)
        {
            for (int i = this.Bullets.Count - 1; i >= 0; i--)
            {
                // Fire arrows set a flammable, unlit tile to 0 when they run out of range, so they
                // start fires where they land.
                if (this.Bullets[i].ProjectileType == Enums.ProjectileType.FireArrow && this.Bullets[i].Location.Section != null)
                    if (this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].FireIntensity == -1 &&
                        IsFlammable(this.Bullets[i].Location.Section, this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y) &&
                        this.Bullets[i].CurrentRange >= this.Bullets[i].LastingRange)
                        this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].FireIntensity = 0;

                // Spent projectile: the landing sound is for arrow types only, within 8 tiles and
                // not when exactly on the player's tile position.
                if (this.Bullets[i].CurrentRange >= this.Bullets[i].LastingRange)
                {
                    int x = this.Bullets[i].Location.Position.X;
                    int y = this.Bullets[i].Location.Position.Y;
                    if (this.Player.Location.Section != this.Bullets[i].Location.Section)
                    {
                        Enums.Direction link = this.GetSectionLink(this.Player.Location.Section, this.Bullets[i].Location.Section);
                        if (link != Enums.Direction.None)
                        {
                            switch (link)
                            {
                                case Enums.Direction.Up:
                                    y -= Enums.TOTAL_SECTION_Y;
                                    break;
                                case Enums.Direction.Down:
                                    y += Enums.TOTAL_SECTION_Y;
                                    break;
                                case Enums.Direction.Left:
                                    x -= Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.Right:
                                    x += Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.UpLeft:
                                    y -= Enums.TOTAL_SECTION_Y;
                                    x -= Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.UpRight:
                                    y -= Enums.TOTAL_SECTION_Y;
                                    x += Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.DownLeft:
                                    y += Enums.TOTAL_SECTION_Y;
                                    x -= Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.DownRight:
                                    y += Enums.TOTAL_SECTION_Y;
                                    x += Enums.TOTAL_SECTION_X;
                                    break;
                                default:
                                    break;
                            }
                            Vector2 temp = new Vector2(x - this.Player.Location.Position.X, y - this.Player.Location.Position.Y);
                            float length = temp.Length();
                            // Steep falloff: (1 - (d/8)^0.2) / 1.1 gives about 0.31 at 1 tile and
                            // 0.12 at 4 tiles.
                            double volume = (1 - Math.Pow((length / 8.0f), 0.2)) / 1.1; // An inverse steep downwards parabola
                            if (length < 8.0f && length > 0)
                                if (this.Bullets[i].ProjectileType == Enums.ProjectileType.Arrow || this.Bullets[i].ProjectileType == Enums.ProjectileType.FireArrow)
                                    Audio.GetSFX(16, 1).Play((float)volume, Math.Abs(temp.Y / 25.0f), (temp.X / 8.0f));
                        }
                    }
                    else
                    {
                        Vector2 temp = new Vector2(this.Bullets[i].Location.Position.X - this.Player.Location.Position.X, this.Bullets[i].Location.Position.Y - this.Player.Location.Position.Y);
                        float length = temp.Length();
                        double volume = (1 - Math.Pow((length / 8.0f), 0.2)) / 1.1; // An inverse steep downwards parabola
                        if (length < 8.0f && length > 0)
                            if (this.Bullets[i].ProjectileType == Enums.ProjectileType.Arrow || this.Bullets[i].ProjectileType == Enums.ProjectileType.FireArrow)
                                Audio.GetSFX(16, 1).Play((float)volume, Math.Abs(temp.Y / 25.0f), (temp.X / 8.0f));
                    }
                    this.Bullets.RemoveAt(i);
                }
                else if (this.Bullets[i].Location.Section == null)
                    this.Bullets.RemoveAt(i);
                else if (this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].Block.BlocksPlayer && this.Bullets[i].Location.LocFraction == Point.Zero && this.Bullets[i].CurrentRange > 0)
                {
                    // A projectile stops at a blocking block once it sits exactly on that tile's
                    // centre after moving at least one unit, so the tile it was fired from does
                    // not stop it. Fire arrows light the block if it can burn.
                    if (this.Bullets[i].ProjectileType == Enums.ProjectileType.FireArrow && this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].FireIntensity == -1 &&
                        IsFlammable(this.Bullets[i].Location.Section, this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y))
                        this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].FireIntensity = 0;
                        
                    // Oil shots, types below Arrow, coat the block with their oil through type +
                    // 1, except Basic and Total blocks.
                    if (this.Bullets[i].ProjectileType < Enums.ProjectileType.Arrow && this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].Block.BlockType != Enums.BlockType.Basic && this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].Block.BlockType != Enums.BlockType.Total)
                        this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].Oil.OilType = (Enums.OilType)((int)this.Bullets[i].ProjectileType + 1);
                    int x = this.Bullets[i].Location.Position.X;
                    int y = this.Bullets[i].Location.Position.Y;
                    if (this.Player.Location.Section != this.Bullets[i].Location.Section)
                    {
                        Enums.Direction link = this.GetSectionLink(this.Player.Location.Section, this.Bullets[i].Location.Section);
                        if (link != Enums.Direction.None)
                        {
                            switch (link)
                            {
                                case Enums.Direction.Up:
                                    y -= Enums.TOTAL_SECTION_Y;
                                    break;
                                case Enums.Direction.Down:
                                    y += Enums.TOTAL_SECTION_Y;
                                    break;
                                case Enums.Direction.Left:
                                    x -= Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.Right:
                                    x += Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.UpLeft:
                                    y -= Enums.TOTAL_SECTION_Y;
                                    x -= Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.UpRight:
                                    y -= Enums.TOTAL_SECTION_Y;
                                    x += Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.DownLeft:
                                    y += Enums.TOTAL_SECTION_Y;
                                    x -= Enums.TOTAL_SECTION_X;
                                    break;
                                case Enums.Direction.DownRight:
                                    y += Enums.TOTAL_SECTION_Y;
                                    x += Enums.TOTAL_SECTION_X;
                                    break;
                                default:
                                    break;
                            }
                            Vector2 temp = new Vector2(x - this.Player.Location.Position.X, y - this.Player.Location.Position.Y);
                            float length = temp.Length();
                            // Same curve without the 1/1.1 factor: about 0.34 at 1 tile.
                            double volume = (1 - Math.Pow((length / 8.0f), 0.2));
                            if (length < 8.0f && length > 0)
                            {
                                if (this.Bullets[i].ProjectileType == Enums.ProjectileType.Arrow || this.Bullets[i].ProjectileType == Enums.ProjectileType.FireArrow)
                                {
                                    // rand picks an impact variant: 1 to 3 for arrows, 1 to 7 for
                                    // oil shots.
                                    Audio.GetSFX(15, rand.Next() % 3 + 1).Play((float)volume, Math.Abs(temp.Y / 20.0f), (temp.X / 8.0f));
                                }
                                else
                                    Audio.GetSFX(13, rand.Next() % 7 + 1).Play((float)volume, Math.Abs(temp.Y / 25.0f), (temp.X / 8.0f));
                            }
                        }
                    }
                    else
                    {
                        Vector2 temp = new Vector2(this.Bullets[i].Location.Position.X - this.Player.Location.Position.X, this.Bullets[i].Location.Position.Y - this.Player.Location.Position.Y);
                        float length = temp.Length();
                        double volume = (1 - Math.Pow((length / 8.0f), 0.2));
                        if (length < 8.0f && length > 0)
                        {
                            if (this.Bullets[i].ProjectileType == Enums.ProjectileType.Arrow || this.Bullets[i].ProjectileType == Enums.ProjectileType.FireArrow)
                            {
                                Audio.GetSFX(15, rand.Next() % 3 + 1).Play((float)volume, Math.Abs(temp.Y / 20.0f), (temp.X / 8.0f));
                            }
                            else
                                Audio.GetSFX(13, rand.Next() % 7 + 1).Play((float)volume, Math.Abs(temp.Y / 25.0f), (temp.X / 8.0f));
                        }
                    }
                    

                    this.Bullets.RemoveAt(i);
                }
                else if (this.Bullets[i].ProjectileType == Enums.ProjectileType.Arrow)
                {
                    // A normal arrow kills a non-invincible player within half a tile; the break
                    // then ends this frame's whole projectile pass.
                    if (this.Player.InvincibleTime <= 0 && DoHitboxesCollideCenters(this.Player.Location, this.Bullets[i].Location, 4, 4))
                    {
                        this.Player.Action = Enums.PlayerAction.BurstDeath;
                        Audio.GetSFX(17, 3).Play();
                        this.Bullets.RemoveAt(i);
                        break;
                    }
                    else if (this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].FireIntensity == Enums.MAX_FIRE_INTENSITY && this.Bullets[i].Location.LocFraction == Point.Zero)
                    {
                        // An arrow that reaches a full fire at a tile centre becomes a FireArrow.
                        this.Bullets[i].ProjectileType = Enums.ProjectileType.FireArrow;
                    }

                    foreach (Enemy enemy in this.Enemies)
                    {
                        if (enemy.Action != Enums.EnemyAction.Death && DoHitboxesCollideCenters(enemy.Location, this.Bullets[i].Location, 4, 4))
                        {
                            // Patrollers survive arrows, but the arrow is still used up.
                            if (enemy.EnemyType != Enums.EnemyType.Patroller)
                            {
                                enemy.Action = Enums.EnemyAction.Death;
                                this.Effects.Add(new Effect(Enums.EffectType.Smoke, enemy.Location.Section, enemy.Location.Position.X, enemy.Location.Position.Y, Globals.ActionTime * 2, Globals.ActionTime * 18, 0));
                            }

                            // The arrow is gone, so the enemy loop stops here; the outer loop
                            // carries on with i - 1.
                            this.Bullets.RemoveAt(i);
                            break;
                        }
                    }
                }
                else if (this.Bullets[i].ProjectileType == Enums.ProjectileType.FireArrow)
                {
                    if (this.Player.InvincibleTime <= 0 && DoHitboxesCollideCenters(this.Player.Location, this.Bullets[i].Location, 4, 4))
                    {
                        this.Player.Action = Enums.PlayerAction.BurstDeath;
                        Audio.GetSFX(17, 3).Play();
                        this.Bullets.RemoveAt(i);
                        break;
                    }

                    foreach (Enemy enemy in this.Enemies)
                    {
                        if (enemy.Action != Enums.EnemyAction.Death && DoHitboxesCollideCenters(enemy.Location, this.Bullets[i].Location, 4, 4))
                        {
                            // Fire arrows kill any enemy type.
                            enemy.Action = Enums.EnemyAction.Death;
                            this.Effects.Add(new Effect(Enums.EffectType.Smoke, enemy.Location.Section, enemy.Location.Position.X, enemy.Location.Position.Y, Globals.ActionTime * 2, Globals.ActionTime * 18, 0));
                            this.Bullets.RemoveAt(i);
                            break;
                        }
                    }
                }
                else if (this.Bullets[i].ProjectileType < Enums.ProjectileType.Arrow)
                {
                    // Oil shots are consumed by full fire at a tile centre; continue moves
                    // straight on to the next projectile.
                    if (this.Bullets[i].Location.Section.Tiles[this.Bullets[i].Location.Position.X, this.Bullets[i].Location.Position.Y].FireIntensity == Enums.MAX_FIRE_INTENSITY && this.Bullets[i].Location.LocFraction == Point.Zero)
                    {
                        this.Bullets.RemoveAt(i);
                        continue;
                    }


                    foreach (Enemy enemy in this.Enemies)
                    {
                        if (enemy.Action != Enums.EnemyAction.Death && DoHitboxesCollideCenters(enemy.Location, this.Bullets[i].Location, 4, 4))
                        {
                            // Adjust the enemy to be on tile
                            Location close = GetClosestLocation(enemy.Location);
                            // The enemy is snapped to its nearest tile so it is held at a centre,
                            // which ProcessEnemyAction needs before it can release it.
                            AdjustOutOfSectionLocation(close);
                            enemy.Location = close;

                            // Each shot type maps to the stuck state of the same speed name; the
                            // enemy's ActionTime then restarts the stuck timer.
                            switch (this.Bullets[i].ProjectileType)
                            {
                                case Enums.ProjectileType.SuperSlowShot:
                                    enemy.Action = Enums.EnemyAction.SuperSlowStuck;
                                    break;
                                case Enums.ProjectileType.SlowShot:
                                    enemy.Action = Enums.EnemyAction.SlowStuck;
                                    break;
                                case Enums.ProjectileType.NormalShot:
                                    enemy.Action = Enums.EnemyAction.NormalStuck;
                                    break;
                                case Enums.ProjectileType.SemiFastShot:
                                    enemy.Action = Enums.EnemyAction.SemiFastStuck;
                                    break;
                                case Enums.ProjectileType.FastShot:
                                    enemy.Action = Enums.EnemyAction.FastStuck;
                                    break;
                                case Enums.ProjectileType.SuperFastShot:
                                    enemy.Action = Enums.EnemyAction.SuperFastStuck;
                                    break;
                                case Enums.ProjectileType.InstantShot:
                                    enemy.Action = Enums.EnemyAction.InstantStuck;
                                    break;
                                default:
                                    break;
                            }
                            enemy.ActionTime = 0;

                            // The tile under the stuck enemy takes the shot's oil, except on Basic
                            // or Total blocks.
                            if (close.Section.Tiles[close.Position.X, close.Position.Y].Block.BlockType != Enums.BlockType.Basic && close.Section.Tiles[close.Position.X, close.Position.Y].Block.BlockType != Enums.BlockType.Total)
                                close.Section.Tiles[close.Position.X, close.Position.Y].Oil.OilType = (Enums.OilType)((int)this.Bullets[i].ProjectileType + 1);

                            // Do all the sound stuff
                            int x = this.Bullets[i].Location.Position.X;
                            int y = this.Bullets[i].Location.Position.Y;
                            if (this.Player.Location.Section != this.Bullets[i].Location.Section)
                            {
                                Enums.Direction link = this.GetSectionLink(this.Player.Location.Section, this.Bullets[i].Location.Section);
                                if (link != Enums.Direction.None)
                                {
                                    switch (link)
                                    {
                                        case Enums.Direction.Up:
                                            y -= Enums.TOTAL_SECTION_Y;
                                            break;
                                        case Enums.Direction.Down:
                                            y += Enums.TOTAL_SECTION_Y;
                                            break;
                                        case Enums.Direction.Left:
                                            x -= Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.Right:
                                            x += Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.UpLeft:
                                            y -= Enums.TOTAL_SECTION_Y;
                                            x -= Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.UpRight:
                                            y -= Enums.TOTAL_SECTION_Y;
                                            x += Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.DownLeft:
                                            y += Enums.TOTAL_SECTION_Y;
                                            x -= Enums.TOTAL_SECTION_X;
                                            break;
                                        case Enums.Direction.DownRight:
                                            y += Enums.TOTAL_SECTION_Y;
                                            x += Enums.TOTAL_SECTION_X;
                                            break;
                                        default:
                                            break;
                                    }
                                    Vector2 temp = new Vector2(x - this.Player.Location.Position.X, y - this.Player.Location.Position.Y);
                                    float length = temp.Length();
                                    // Falloff 1 - (d/10)^0.3 within 10 tiles, for example about
                                    // 0.5 at 1 tile.
                                    double volume = (1 - Math.Pow((length / 10.0f), 0.3));
                                    if (length < 10.0f && length > 0)
                                        Audio.GetSFX(13, rand.Next() % 7 + 1).Play((float)volume, Math.Abs(temp.Y / 20.0f), (temp.X / 10.0f));
                                }
                            }
                            else
                            {
                                Vector2 temp = new Vector2(this.Bullets[i].Location.Position.X - this.Player.Location.Position.X, this.Bullets[i].Location.Position.Y - this.Player.Location.Position.Y);
                                float length = temp.Length();
                                double volume = (1 - Math.Pow((length / 10.0f), 0.3));
                                if (length < 10.0f && length > 0)
                                {
                                    Audio.GetSFX(13, rand.Next() % 7 + 1).Play((float)volume, Math.Abs(temp.Y / 20.0f), (temp.X / 10.0f));
                                }
                                    
                            }

                            this.Bullets.RemoveAt(i);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Updates screen shake, applies the one-time world effects of explosions and arrivals,
        /// ages every effect by ActionTime per frame and removes expired ones. The list is walked
        /// backwards, so effects appended during the walk, such as smoke or crumble, are first
        /// visited next frame, and an expired Portal is replaced in place by an Explosion.
        /// </summary>
        private void ProcessEffects(GameTime gameTime)
        {
            ShakeTime -= gameTime.ElapsedGameTime;
            if (ShakeTime.TotalMilliseconds > 0)
            {
                // With ShakeInt 8 each axis gets rand % 8 - 4, from -4 to 3 pixels.
                ShakeOffset = new Vector2(rand.Next() % ShakeInt - ShakeInt/2, rand.Next() % ShakeInt - ShakeInt/2);
            }
            else
            {
                ShakeOffset = Vector2.Zero;
                ShakeInt = 0;
            }

            for (int i = this.Effects.Count - 1; i >= 0; i--)
            {
                if (this.Effects[i].EffectType == Enums.EffectType.Explosion || this.Effects[i].EffectType == Enums.EffectType.BigExplosion)
                {
                    // Explosions act once: after more than 3 time units their Hitbox is applied
                    // and then zeroed at the end of this block.
                    if (this.Effects[i].Hitbox > 0 && this.Effects[i].CurrentTime > 3)
                    {

                        Audio.GetSFX(20, 1).Play();
                        Location effectLocation = new Location();
                        // The area's corner is one tile up and left for Explosion and two for
                        // BigExplosion, centring the square on the effect.
                        if (this.Effects[i].EffectType == Enums.EffectType.Explosion)
                            effectLocation = new Location(this.Effects[i].Location.Section, this.Effects[i].Location.Position.X - 1, this.Effects[i].Location.Position.Y - 1);
                        else if (this.Effects[i].EffectType == Enums.EffectType.BigExplosion)
                            effectLocation = new Location(this.Effects[i].Location.Section, this.Effects[i].Location.Position.X - 2, this.Effects[i].Location.Position.Y - 2);

                        // Hitting a non-invincible player kills it and breaks out of the effect
                        // loop, so the remaining effects wait until the next frame.
                        if (this.Player.InvincibleTime <= 0 && DoHitboxesCollide(this.Player.Location, effectLocation, 4, this.Effects[i].Hitbox))
                        {
                            this.Player.Action = Enums.PlayerAction.BurstDeath;
                            Audio.GetSFX(6, 0).Play();
                            break;
                        }

                        foreach (Enemy enemy in this.Enemies)
                        {
                            if (enemy.Action != Enums.EnemyAction.Death && DoHitboxesCollide(enemy.Location, effectLocation, 4, this.Effects[i].Hitbox))
                            {
                                enemy.Action = Enums.EnemyAction.Death;
                                this.Effects.Add(new Effect(Enums.EffectType.Smoke, enemy.Location.Section, enemy.Location.Position.X, enemy.Location.Position.Y, Globals.ActionTime * 2, Globals.ActionTime * 18, 0));
                            }
                        }

                        // Every tile in range is set to full fire; explodable blocks lose all
                        // block fuel, and ExplosionOnlyBlock tiles are marked Blasted with a
                        // Crumble effect.
                        AffectTilesInRange(effectLocation, this.Effects[i].Hitbox / 4,
                           delegate(Location tileLoc)
                           {
                               Tile thisTile = tileLoc.Section.Tiles[tileLoc.Position.X, tileLoc.Position.Y];
                               if (thisTile.Block.Explodable)
                                {
                                    thisTile.Block.FuelPoints = 0;
                                    if (thisTile.Block is ExplosionOnlyBlock)
                                    {
                                        ((ExplosionOnlyBlock)thisTile.Block).Blasted = true;
                                        this.Effects.Add(new Effect(Enums.EffectType.Crumble, tileLoc.Section, tileLoc.Position.X, tileLoc.Position.Y, Globals.ActionTime * 3, Globals.ActionTime * 15, 0));
                                    }
                                }
                               if (thisTile.FireIntensity < Enums.MAX_FIRE_INTENSITY)
                                   thisTile.FireIntensity = Enums.MAX_FIRE_INTENSITY;
                           }
                        );

                        this.Effects[i].Hitbox = 0;
                    }

                }
                // Arrive, placed with a checkpoint respawn, clears the area once: fires above 0 go
                // out, enemies touching the area die and projectiles inside it are removed.
                if (this.Effects[i].EffectType == Enums.EffectType.Arrive && this.Effects[i].Hitbox > 0)
                {
                    Location effectLocation = new Location(this.Effects[i].Location.Section, this.Effects[i].Location.Position.X - 1, this.Effects[i].Location.Position.Y - 1);

                    AffectTilesInRange(effectLocation, this.Effects[i].Hitbox / 4,
                       delegate(Location tileLoc)
                       {
                           Tile thisTile = tileLoc.Section.Tiles[tileLoc.Position.X, tileLoc.Position.Y];
                           // Intensity 0, a tile that has only just caught, is left alone by the >
                           // 0 test.
                           if (thisTile.FireIntensity > 0)
                               thisTile.FireIntensity = -1;


                           foreach (Enemy enemy in this.Enemies)
                           {
                               if (enemy.Action != Enums.EnemyAction.Death && DoHitboxesCollide(enemy.Location, effectLocation, 4, this.Effects[i].Hitbox))
                               {
                                   enemy.Action = Enums.EnemyAction.Death;
                                   this.Effects.Add(new Effect(Enums.EffectType.Smoke, enemy.Location.Section, enemy.Location.Position.X, enemy.Location.Position.Y, Globals.ActionTime * 2, Globals.ActionTime * 18, 0));
                               }
                           }

                           // Backwards so removals do not skip projectiles; Remove by reference
                           // drops the same item as Bullets[j].
                           for (int j = Bullets.Count - 1; j >= 0; j--)
                           {
                               if (DoHitboxesCollide(Bullets[j].Location, effectLocation, 4, this.Effects[i].Hitbox))
                               {
                                   Bullets.Remove(Bullets[j]);
                               }
                           }
                       }
                    );

                    this.Effects[i].Hitbox = 0;
                }

                // Effects age by ActionTime per frame, so their lasting and frame times are in
                // ActionTime-scaled units.
                this.Effects[i].CurrentTime += Globals.ActionTime;
                if (this.Effects[i].CurrentTime >= this.Effects[i].LastingTime)
                {
                    if (this.Effects[i].EffectType == Enums.EffectType.Portal)
                    {
                        // A finished Portal explodes with a 12-unit (3-tile) hitbox and starts a
                        // 300 ms shake of strength 8.
                        this.Effects[i] = new Effect(Enums.EffectType.Explosion, this.Effects[i].Location.Section, this.Effects[i].Location.Position.X, this.Effects[i].Location.Position.Y, 3, 12, 12);
                        this.ShakeTime = new TimeSpan(0, 0, 0, 0, 300);
                        this.ShakeInt = 8;
                    }
                    else
                        this.Effects.RemoveAt(i);

                }
            }
        }

        /// <summary>
        /// Runs last in a Play frame and settles outcomes: player deaths and checkpoint respawn,
        /// win and hint tiles, pickups and timers, enemy deaths in fire, and removal of dead
        /// enemies. Death checks are skipped while the player is invincible, but a death set
        /// earlier in the frame by a projectile or explosion is still handled below.
        /// </summary>
        private void ProcessScore(GameTime gameTime)
        {
            // Death!
            // If the player is invincible, they can't die, but they hurt things
            if (this.Player.InvincibleTime <= 0)
            {
                // The player burns at the centre of a full-fire tile, or while still partly inside
                // a full-fire tile being left.
                if (this.Player.Location.LocFraction == Point.Zero && this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].FireIntensity >= Enums.MAX_FIRE_INTENSITY)
                {
                    this.Player.Action = Enums.PlayerAction.FireDeath;
                    Audio.GetSFX(2, 0).Play();
                } 
                else if (IsRunningAwayFromTouchingFire())
                {
                    this.Player.Action = Enums.PlayerAction.FireDeath;
                    Audio.GetSFX(2, 0).Play();
                }

                // Harmful floors kill only at a tile centre.
                if (this.Player.Location.LocFraction == Point.Zero && this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Floor.IsHarmful)
                {
                    Audio.GetSFX(17, 3).Play(0.8f, 0, 0);
                    this.Player.Action = Enums.PlayerAction.BurstDeath;
                }
                    

                foreach (Enemy enemy in this.Enemies)
                {
                    // Touching any living enemy, within half a tile, kills.
                    if (enemy.Action != Enums.EnemyAction.Death && DoHitboxesCollideCenters(this.Player.Location, enemy.Location, 4, 4))
                    {
                        this.Player.Action = Enums.PlayerAction.BurstDeath;
                        Audio.GetSFX(6, 0).Play();
                        break;
                    }
                }
            }

            // With an active checkpoint a death respawns the player there at once and consumes the
            // checkpoint; without one the Dying phase starts.
            if (this.Player.Action == Enums.PlayerAction.FireDeath || this.Player.Action == Enums.PlayerAction.BurstDeath)
            {
                this.Player.ActionTime = 0;
                if (this.ActiveCheckPoint != null)
                {
                    this.Player.Action = Enums.PlayerAction.Idle;
                    this.Player.Location = new Location(ActiveCheckPoint.Location.Section, ActiveCheckPoint.Location.Position.X, ActiveCheckPoint.Location.Position.Y);
                    // Portal and Arrive mark the respawn; the Arrive clears fire, enemies and
                    // projectiles around the checkpoint.
                    this.Effects.Add(new Effect(Enums.EffectType.Portal, ActiveCheckPoint.Location.Section, ActiveCheckPoint.Location.Position.X, ActiveCheckPoint.Location.Position.Y, Globals.ActionTime * 10, 200 * Globals.ActionTime, 4));
                    this.Effects.Add(new Effect(Enums.EffectType.Arrive, ActiveCheckPoint.Location.Section, ActiveCheckPoint.Location.Position.X, ActiveCheckPoint.Location.Position.Y, 3, 12, 12));
                    this.GamePhase = Enums.GamePhase.ReloadCheckpoint;
                    this.ActiveCheckPoint = null;
                }
                else
                    this.GamePhase = Enums.GamePhase.Dying;
            }

            // Reaching the centre of a Win block ends the level.
            if (this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Block.BlockType == Enums.BlockType.Win && this.Player.Location.LocFraction == Point.Zero)
            {
                this.Player.Action = Enums.PlayerAction.Win;
                this.Player.ActionTime = 0;
                this.GamePhase = Enums.GamePhase.Winning;

                if (!this.replay)
                    Globals.numberOfWins[this.LevelNum]++;

                Audio.GetSFX(10, 3).Play();
            }
            // A hint box opens by itself the first time it is stood on; ProcessHintIn then marks
            // it as stepped on.
            if (this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Floor.FloorType == Enums.FloorType.HintBox && this.Player.Location.LocFraction == Point.Zero && !this.replay && !((HintBoxFloor)this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Floor).hasBeenSteppedOn)
            {
                this.GamePhase = Enums.GamePhase.HintIn;
            }
            // After the first time it reopens only with Confirm; replays never open hints.
            if (this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Floor.FloorType == Enums.FloorType.HintBox && this.Player.Location.LocFraction == Point.Zero && !this.replay && ((HintBoxFloor)this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Floor).hasBeenSteppedOn)
            {
                if (Globals.IsKeyPressed(Enums.Decision.Confirm))
                    this.GamePhase = Enums.GamePhase.HintIn;
            }
            // Collectibles
            if (this.GamePhase == Enums.GamePhase.Play)
            {
                // Timers count down only while the phase is still Play, so a death or win this
                // frame freezes them.
                if (this.Player.InvincibleTime > 0)
                    this.Player.InvincibleTime--;
                if (this.FireStopTime > 0)
                {
                    // 750 is the value StopFire sets, so the freeze song starts on the first frame
                    // after pickup; when the count drops below 1 the level song resumes.
                    if (this.FireStopTime == 750)
                        MediaPlayer.Play(Audio.GetSong(21));
                    this.FireStopTime--;
                    if (this.FireStopTime < 1)
                        MediaPlayer.Play(Audio.GetSong(this.musicChoice));
                }
                // After a removal i steps back so the item moved into slot i is not skipped.
                for (int i = 0; i < this.Collectibles.Count; i++)
                {
                    Location col = Collectibles[i].Location;
                    if (Collectibles[i].CollectibleType == Enums.CollectibleType.Point && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        this.Effects.Add(new Effect(Enums.EffectType.CollectSparkle, col.Section, col.Position.X, col.Position.Y, Globals.ActionTime * 4, Globals.ActionTime * 8, 0));
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.ExtraLife && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.Invincible && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        this.Effects.Add(new Effect(Enums.EffectType.CollectSparkle, col.Section, col.Position.X, col.Position.Y, Globals.ActionTime * 4, Globals.ActionTime * 8, 0));
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.StopFire && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.PowerBall && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.SuperSlowOil && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.SlowOil && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.NormalOil && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.SemiFastOil && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.FastOil && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.SuperFastOil && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.InstantOil && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.Stamp && DoHitboxesCollideCenters(this.Player.Location, col, 4, 4))
                    {
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        this.Effects.Add(new Effect(Enums.EffectType.CollectSparkle, col.Section, col.Position.X, col.Position.Y, Globals.ActionTime * 4, Globals.ActionTime * 8, 0));
                        Collectibles.RemoveAt(i);
                        i--;
                    }
                    else if (Collectibles[i].CollectibleType == Enums.CollectibleType.Balloon && col.Section.Tiles[col.Position.X, col.Position.Y].FireIntensity >= Enums.MAX_FIRE_INTENSITY)
                    {
                        // Balloons are not touched by the player: they pop and score when their
                        // tile reaches full fire.
                        GiveCollectibleBonus(Collectibles[i].CollectibleType, col);
                        Collectibles.RemoveAt(i);
                        this.Effects.Add(new Effect(Enums.EffectType.BalloonPop, col.Section, col.Position.X, col.Position.Y, Globals.ActionTime * 6, Globals.ActionTime * 30, 0));
                        i--;
                    }
                }
            }

            foreach (Enemy enemy in this.Enemies)
            {
                // Killable enemies burn only at a tile centre on a full-fire tile.
                if (enemy.IsKillable == true && enemy.Action != Enums.EnemyAction.Death && enemy.Location.LocFraction == Point.Zero)
                {
                    if (enemy.Location.Section.Tiles[enemy.Location.Position.X, enemy.Location.Position.Y].FireIntensity >= Enums.MAX_FIRE_INTENSITY)
                    {
                        enemy.Action = Enums.EnemyAction.Death;
                        this.Effects.Add(new Effect(Enums.EffectType.Smoke, enemy.Location.Section, enemy.Location.Position.X, enemy.Location.Position.Y, Globals.ActionTime * 2, Globals.ActionTime * 18, 0));
                    }
                }
            }

            // Enemy Deaths
            this.EnemyKilled = false;
            // Dead enemies are removed backwards; EnemyKilled reports whether any was removed this
            // frame.
            for (int i = this.Enemies.Count - 1; i >= 0; i--)
            {
                if (this.Enemies[i].Action == Enums.EnemyAction.Death)
                {
                    // Mark as not yet released if spawner exists
                    if (this.Enemies[i].SpawnerLocation != null)
                    {
                        // The spawner that released this enemy is reset so it can release another.
                        Tile spawner = this.Enemies[i].SpawnerLocation.Section.Tiles[this.Enemies[i].SpawnerLocation.Position.X, this.Enemies[i].SpawnerLocation.Position.Y];
                        if (spawner.Block.BlockType == Enums.BlockType.EnemySpawner)
                            ((EnemySpawnerBlock)spawner.Block).ReleasedEnemy = false;
                    }

                    if (this.Enemies[i].EnemyType == Enums.EnemyType.Homer)
                    {
                        int x = Enemies[i].Location.Position.X;
                        int y = Enemies[i].Location.Position.Y;
                        if (this.Player.Location.Section != this.Enemies[i].Location.Section)
                        {
                            Enums.Direction link = this.GetSectionLink(this.Player.Location.Section, this.Enemies[i].Location.Section);
                            if (link != Enums.Direction.None)
                            {
                                switch (link)
                                {
                                    case Enums.Direction.Up:
                                        y -= Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Down:
                                        y += Enums.TOTAL_SECTION_Y;
                                        break;
                                    case Enums.Direction.Left:
                                        x -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.Right:
                                        x += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpLeft:
                                        y -= Enums.TOTAL_SECTION_Y;
                                        x -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.UpRight:
                                        y -= Enums.TOTAL_SECTION_Y;
                                        x += Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownLeft:
                                        y += Enums.TOTAL_SECTION_Y;
                                        x -= Enums.TOTAL_SECTION_X;
                                        break;
                                    case Enums.Direction.DownRight:
                                        y += Enums.TOTAL_SECTION_Y;
                                        x += Enums.TOTAL_SECTION_X;
                                        break;
                                    default:
                                        break;
                                }
                                Vector2 temp = new Vector2(x - this.Player.Location.Position.X, y - this.Player.Location.Position.Y);
                                float length = temp.Length();
                                // Homer death sound within 17 tiles: 1 - (d/17)^0.7, about 0.58 at
                                // 5 tiles.
                                double volume = (1 - Math.Pow((length / 17.0f), 0.7));
                                if (length < 17.0f && length > 0)
                                    Audio.GetSFX(22, 1).Play((float)volume, Math.Abs(temp.Y / 35.0f), (temp.X / 17.0f));
                            }
                        }
                        else
                        {
                            Vector2 temp = new Vector2(Enemies[i].Location.Position.X - this.Player.Location.Position.X, Enemies[i].Location.Position.Y - this.Player.Location.Position.Y);
                            float length = temp.Length();
                            double volume = (1 - Math.Pow((length / 17.0f), 0.7));
                            if (length < 17.0f && length > 0)
                                Audio.GetSFX(22, 1).Play((float)volume, Math.Abs(temp.Y / 35.0f), (temp.X / 17.0f));
                        }
                    }
                    this.Enemies.RemoveAt(i);
                    this.EnemyKilled = true;
                }
            }
        }
        /// <summary>
        /// Applies a pickup's reward. The seven oil pickups set CurrentOil to the collectible type
        /// minus 5. Invincible gives 500 frames and StopFire a 750-frame freeze. ExtraLife places a
        /// checkpoint at the pickup spot; a checkpoint already held is turned back into an
        /// ExtraLife collectible at its own location, so only one is ever active.
        /// </summary>
        private void GiveCollectibleBonus(Enums.CollectibleType bonusType, Location loc)
        {
            switch (bonusType)
            {
                case Enums.CollectibleType.Point:
                    this.Player.Points += 100;
                    Audio.GetSFX(8, 2).Play();
                    break;
                case Enums.CollectibleType.Stamp:
                    this.Player.Points += 100;
                    Audio.GetSFX(8, 2).Play();
                    break;
                case Enums.CollectibleType.Balloon:
                    Audio.GetSFX(20, 4).Play(0.2f, 0f, 0f);
                    Audio.GetSFX(8, 2).Play();
                    this.Player.Points += 100;
                    break;
                case Enums.CollectibleType.SuperSlowOil:
                case Enums.CollectibleType.SlowOil:
                case Enums.CollectibleType.NormalOil:
                case Enums.CollectibleType.SemiFastOil:
                case Enums.CollectibleType.FastOil:
                case Enums.CollectibleType.SuperFastOil:
                case Enums.CollectibleType.InstantOil:
                    Audio.GetSFX(19, 1).Play();
                    this.Player.CurrentOil = (Enums.OilType)((int)bonusType - 5);                    
                    break;

                case Enums.CollectibleType.Invincible:
                    // Counted down once per Play frame in ProcessScore; DrawPlayer speeds up the
                    // aura below 250 and below 100.
                    this.Player.InvincibleTime = 500;
                    Audio.GetSFX(23, 3).Play();
                    break;

                case Enums.CollectibleType.StopFire:
                    Audio.GetSFX(8, 0).Play();
                    this.FireStopTime = 750;
                    break;

                case Enums.CollectibleType.PowerBall:
                    this.Player.PowerBall = true;
                    Audio.GetSFX(18, 7).Play();
                    break;
                case Enums.CollectibleType.ExtraLife:
                    Audio.GetSFX(8, 0).Play();
                    if (this.ActiveCheckPoint != null)
                        this.Collectibles.Add(new OilGame.Collectible(Enums.CollectibleType.ExtraLife, ActiveCheckPoint.Location.Section, ActiveCheckPoint.Location.Position.X, ActiveCheckPoint.Location.Position.Y));
                    this.ActiveCheckPoint = new CheckPoint(loc);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Entered on the frame Cancel is pressed, with PhaseTime 0, when the music is lowered.
        /// After three frames the pause menu is built once and its AnimTime rises by one per frame;
        /// past 21 the phase becomes Pause.
        /// </summary>
        private void ProcessPauseIn(GameTime gameTime)
        {
            if (this.PhaseTime == 0)
            {
                MediaPlayer.Volume = 0.3f;
            }
            else if (this.PhaseTime > 3)
            {
                if (currentMenu == null)
                {
                    // Replay pause menus get true when this replay is the last in the folder
                    // listing.
                    if (replay)
                    {
                        string[] files = Directory.GetFiles("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar);
                        if (this.replayIndex >= files.Length - 1)
                            currentMenu = new PauseMenu(true);
                        else
                            currentMenu = new PauseMenu(false);
                    }
                    else
                        currentMenu = new PauseMenu();
                }

                currentMenu.AnimTime++;
                if (currentMenu.AnimTime > 21)
                    this.GamePhase = Enums.GamePhase.Pause;
            }
        }
        /// <summary>
        /// Down and Up move the choice with wrap-around, Confirm acts on the chosen index and
        /// Cancel closes the menu. Outside replays, retrying or leaving adds the played time,
        /// records a Cancel at this IngameTime so a replay of the run ends here, and saves the
        /// profile.
        /// </summary>
        private void ProcessPauseMenu(GameTime gameTime)
        {
            // Change choice
            if (Globals.IsKeyPressed(Enums.Decision.Down))
                currentMenu.MenuChoice = (currentMenu.MenuChoice + 1) % currentMenu.Choices.Length;
            // Adding Length - 1 steps back without going negative: with 3 choices, 0 goes to 2.
            if (Globals.IsKeyPressed(Enums.Decision.Up))
                currentMenu.MenuChoice = (currentMenu.MenuChoice + currentMenu.Choices.Length - 1) % currentMenu.Choices.Length;
            // Select
            if (Globals.IsKeyPressed(Enums.Decision.Confirm))
            {
                if (replay)
                {
                    if (currentMenu.MenuChoice == 0)
                    {
                        this.GamePhase = Enums.GamePhase.PauseOut;
                    }
                    else if (currentMenu.MenuChoice == 1)
                    {
                        this.GamePhase = Enums.GamePhase.GoToRetry;
                    }
                    else if (currentMenu.MenuChoice == 2)
                    {
                        this.GamePhase = Enums.GamePhase.NextReplay;
                    }
                    else if (currentMenu.MenuChoice == 3)
                    {
                        this.GamePhase = Enums.GamePhase.LeaveLevel;
                    }
                }
                else
                {
                    if (currentMenu.MenuChoice == 0)
                    {
                        this.GamePhase = Enums.GamePhase.PauseOut;
                    }
                    else if (currentMenu.MenuChoice == 1)
                    {
                        Globals.timePlayed[this.LevelNum] += IngameTime;
                        this.ActionList.Add(this.IngameTime, Enums.Decision.Cancel);
                        ProfileSaveData.SaveData(this.LevelNum, this.TotalCollectibles);
                        this.GamePhase = Enums.GamePhase.GoToRetry;
                    }
                    else if (currentMenu.MenuChoice == 2)
                    {
                        Globals.timePlayed[this.LevelNum] += IngameTime;
                        this.ActionList.Add(this.IngameTime, Enums.Decision.Cancel);
                        ProfileSaveData.SaveData(this.LevelNum, this.TotalCollectibles);
                        this.GamePhase = Enums.GamePhase.LeaveLevel;
                    }
                }
            }
            // Cancel
            else if (Globals.IsKeyPressed(Enums.Decision.Cancel))
                this.GamePhase = Enums.GamePhase.PauseOut;
        }
        /// <summary>
        /// Closes the menu by counting AnimTime back down after three frames; at 0 the music
        /// returns to 0.8 and Play resumes.
        /// </summary>
        private void ProcessPauseOut(GameTime gameTime)
        {
            if (this.PhaseTime > 3)
            {
                currentMenu.AnimTime--;
                if (currentMenu.AnimTime <= 0)
                {
                    MediaPlayer.Volume = 0.8f;
                    currentMenu = null;
                    this.GamePhase = Enums.GamePhase.Play;
                }
            } 
        }
        /// <summary>
        /// Plays the death: FireDeath lasts one ActionTime and BurstDeath three before the player
        /// is Dead. Dead then counts ActionTime up to ActionTime - 1 and holds it there; once
        /// PhaseTime passes that value the game-over menu is built and opened like the pause menu.
        /// </summary>
        private void ProcessDying(GameTime gameTime)
        {
            // <= 1 because Dying is set from inside ProcessScore and so is first handled with
            // PhaseTime 1.
            if (this.PhaseTime <= 1)
            {
                MediaPlayer.Volume = 0.3f;
            }

            if (this.Player.Action == Enums.PlayerAction.FireDeath)
            {
                this.Player.ActionTime++;
                this.Player.AnimationTime++;
                if (this.Player.ActionTime >= Globals.ActionTime * 1)
                {
                    this.Player.Action = Enums.PlayerAction.Dead;
                    this.Player.ActionTime = 0;
                }
            }
            else if (this.Player.Action == Enums.PlayerAction.BurstDeath)
            {
                this.Player.ActionTime++;
                this.Player.AnimationTime++;
                if (this.Player.ActionTime >= Globals.ActionTime * 3)
                {
                    this.Player.Action = Enums.PlayerAction.Dead;
                    this.Player.ActionTime = 0;
                }
            }
            else if (this.Player.Action == Enums.PlayerAction.Dead)
            {
                if (this.Player.ActionTime >= Globals.ActionTime - 1)
                {
                    this.Player.ActionTime = Globals.ActionTime - 1;
                    if (this.PhaseTime > this.Player.ActionTime)
                    {
                        if (currentMenu == null)
                        {
                            if (replay)
                            {
                                string[] files = Directory.GetFiles("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar);
                                if (this.replayIndex >= files.Length - 1)
                                    currentMenu = new GameOverMenu(true);
                                else
                                    currentMenu = new GameOverMenu(false);
                            }
                            else
                                currentMenu = new GameOverMenu();

                        }

                        currentMenu.AnimTime++;
                        if (currentMenu.AnimTime > 21)
                            this.GamePhase = Enums.GamePhase.GameOver;
                    }
                }
                else
                {
                    this.Player.ActionTime++;
                }
            }

        }

        /// <summary>
        /// Confirm saves the profile, adds the played time outside replays, and then moves to
        /// retry, next replay or leaving by the chosen index.
        /// </summary>
        private void ProcessGameOverMenu(GameTime gameTime)
        {
            // Change choice
            if (Globals.IsKeyPressed(Enums.Decision.Down))
                currentMenu.MenuChoice = (currentMenu.MenuChoice + 1) % currentMenu.Choices.Length;
            if (Globals.IsKeyPressed(Enums.Decision.Up))
                currentMenu.MenuChoice = (currentMenu.MenuChoice + currentMenu.Choices.Length - 1) % currentMenu.Choices.Length;
            // Select
            if (Globals.IsKeyPressed(Enums.Decision.Confirm))
            {
                ProfileSaveData.SaveData(this.LevelNum, this.TotalCollectibles);

                if (replay)
                {
                    if (currentMenu.MenuChoice == 0)
                    {
                        this.GamePhase = Enums.GamePhase.GoToRetry;
                    }
                    else if (currentMenu.MenuChoice == 1)
                    {
                        this.GamePhase = Enums.GamePhase.NextReplay;
                    }
                    else if (currentMenu.MenuChoice == 2)
                    {
                        this.GamePhase = Enums.GamePhase.LeaveLevel;
                    }
                }
                else
                {
                    Globals.timePlayed[this.LevelNum] += IngameTime;

                    if (currentMenu.MenuChoice == 0)
                    {
                        this.GamePhase = Enums.GamePhase.GoToRetry;
                    }
                    else if (currentMenu.MenuChoice == 1)
                    {
                        this.GamePhase = Enums.GamePhase.LeaveLevel;
                    }
                }
            }
        }
        /// <summary>
        /// The music stops on the first Winning frame; after waiting until Player.ActionTime
        /// reaches ActionTime - 1 and PhaseTime passes it, the win menu opens the same way as the
        /// pause menu.
        /// </summary>
        private void ProcessWinning(GameTime gameTime)
        {
            if (this.PhaseTime <= 1)
            {
                MediaPlayer.Stop();
            }
            if (this.Player.ActionTime >= Globals.ActionTime - 1)
            {
                this.Player.ActionTime = Globals.ActionTime - 1;
                if (this.PhaseTime > this.Player.ActionTime)
                {
                    if (currentMenu == null)
                    {
                        if (replay)
                        {
                            string[] files = Directory.GetFiles("Replays" + Path.DirectorySeparatorChar + Globals.CurrentLevel + Path.DirectorySeparatorChar);
                            if (this.replayIndex >= files.Length - 1)
                                currentMenu = new WinMenu(true);
                            else
                                currentMenu = new WinMenu(false);
                        }
                        else
                            currentMenu = new WinMenu();
                    }

                    currentMenu.AnimTime++;
                    if (currentMenu.AnimTime > 21)
                        this.GamePhase = Enums.GamePhase.GameWon;
                }
            }
            else
            {
                this.Player.ActionTime++;
            }
        }
        /// <summary>
        /// Confirm first records the best time, the lowest IngameTime with 0 meaning none yet, and
        /// the best points, then acts on the choice.
        /// </summary>
        private void ProcessWinMenu(GameTime gameTime)
        {
            // Change choice
            if (Globals.IsKeyPressed(Enums.Decision.Down))
                currentMenu.MenuChoice = (currentMenu.MenuChoice + 1) % currentMenu.Choices.Length;
            if (Globals.IsKeyPressed(Enums.Decision.Up))
                currentMenu.MenuChoice = (currentMenu.MenuChoice + currentMenu.Choices.Length - 1) % currentMenu.Choices.Length;
            // Select
            if (Globals.IsKeyPressed(Enums.Decision.Confirm))
            {
                
                if (Globals.bestTime[this.LevelNum] == 0 || Globals.bestTime[this.LevelNum] > IngameTime)
                    Globals.bestTime[this.LevelNum] = IngameTime;

                if (Globals.totalPoints[this.LevelNum] == 0 || Globals.totalPoints[this.LevelNum] < Player.Points)
                    Globals.totalPoints[this.LevelNum] = Player.Points;

                if (replay)
                {
                    if (currentMenu.MenuChoice == 0)
                    {
                        this.GamePhase = Enums.GamePhase.GoToRetry;
                    }
                    else if (currentMenu.MenuChoice == 1)
                    {
                        this.GamePhase = Enums.GamePhase.NextReplay;
                    }
                    else if (currentMenu.MenuChoice == 2)
                    {
                        this.GamePhase = Enums.GamePhase.LeaveLevel;
                    }
                }
                else
                {
                    
                    Globals.timePlayed[this.LevelNum] += IngameTime;
                    // Every level lock is checked again; hasOpened only ever turns from false to
                    // true here.
                    for (int i = 0; i < Globals.levelLocks.Length; i++)
                        Globals.hasOpened[i] = Globals.levelLocks[i].CheckUnlock() || Globals.hasOpened[i];

                    ProfileSaveData.SaveData(this.LevelNum, this.TotalCollectibles);

                    // Hardcoded because I'm bad at this game
                    if (currentMenu.Choices.Length == 2)
                    {
                        // Two choices mean leave or retry; three mean next level, leave or retry.
                        if (currentMenu.MenuChoice == 0)
                        {
                            this.GamePhase = Enums.GamePhase.LeaveLevel;
                        }
                        else if (currentMenu.MenuChoice == 1)
                        {
                            this.GamePhase = Enums.GamePhase.GoToRetry;
                        }
                    }
                    else if (currentMenu.Choices.Length == 3)
                    {
                        if (currentMenu.MenuChoice == 0)
                        {
                            this.GamePhase = Enums.GamePhase.NextLevel;
                        }
                        else if (currentMenu.MenuChoice == 1)
                        {
                            this.GamePhase = Enums.GamePhase.LeaveLevel;
                        }
                        else if (currentMenu.MenuChoice == 2)
                        {
                            this.GamePhase = Enums.GamePhase.GoToRetry;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes sure the level song is playing, since Winning stops it, then after 50 frames,
        /// matching the closing slide in DrawTransition, builds a fresh PlayableLevel. A replay
        /// restarts the same file; a live run first saves its replay when replays are enabled.
        /// StartLevel(true) keeps the current song.
        /// </summary>
        private void ProcessRestart(GameTime gameTime)
        {
            if (MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Audio.GetSong(this.musicChoice));
                MediaPlayer.IsRepeating = true;
            }
            if (this.PhaseTime == 0)
                return;
            if (this.PhaseTime > 50)
            {
                if (this.replay)
                {
                    // StartLevel runs before StartReplay so the attempt it counts is taken back.
                    PlayableLevel nextScene = new PlayableLevel();
                    nextScene.Load(Globals.CurrentLevel);
                    nextScene.StartLevel(true);
                    nextScene.StartReplay(replayIndex);
                    Globals.NextScene = nextScene;
                }
                else
                {
                    if (Globals.Replays)
                    {
                        this.SaveReplay();
                    }
                    PlayableLevel nextScene = new PlayableLevel();
                    nextScene.Load(Globals.CurrentLevel);
                    nextScene.StartLevel(true);

                    Globals.NextScene = nextScene;
                }
                

            }
        }
        /// <summary>
        /// Fades the music by a step that grows with PhaseTime (PhaseTime * 0.0015), so from 0.8
        /// the total drop passes 0.8 around frame 33, while DrawTransition fades the screen to
        /// black over 100 frames. Then it goes to the replay menu or, after saving the replay, to
        /// the play menu.
        /// </summary>
        private void ProcessLeaveLevel(GameTime gameTime)
        {
            MediaPlayer.Volume -= this.PhaseTime/200.0f*0.3f;
            if (this.PhaseTime > 100)
            {
                MediaPlayer.Stop();
                if (this.replay)
                {
                    ReplayMenuScene newScene = new ReplayMenuScene();
                    Globals.NextScene = newScene;
                }
                else
                {
                    if (Globals.Replays)
                    {
                        this.SaveReplay();
                    }
                    PlayMenuScene newScene = new PlayMenuScene();
                    Globals.NextScene = newScene;
                }
            }
        }
        /// <summary>
        /// After 50 frames saves the replay if enabled, advances Globals.CurrentLevel and starts
        /// that level with its own song.
        /// </summary>
        private void ProcessNextLevel(GameTime gameTime)
        {
            if (this.PhaseTime > 50)
            {
                if (Globals.Replays && !this.replay)
                {
                    this.SaveReplay();
                }

                Globals.CurrentLevel++;
                PlayableLevel nextScene = new PlayableLevel();
                nextScene.Load(Globals.CurrentLevel);
                nextScene.StartLevel(false);
                Globals.NextScene = nextScene;

            }
        }
        /// <summary>
        /// After 50 frames starts the next replay in the folder; StartReplay wraps index + 1 back
        /// to 0 past the last file.
        /// </summary>
        private void ProcessNextReplay(GameTime gameTime)
        {
            if (MediaPlayer.State != MediaState.Playing)
            {
                MediaPlayer.Play(Audio.GetSong(this.musicChoice));
                MediaPlayer.IsRepeating = true;
            }

            if (this.PhaseTime > 50)
            {
                PlayableLevel nextScene = new PlayableLevel();
                nextScene.Load(Globals.CurrentLevel);
                nextScene.StartLevel(true);
                nextScene.StartReplay(this.replayIndex+1);

                Globals.NextScene = nextScene;
            }
        }

        /// <summary>
        /// After three frames the hint floor under the player is marked as stepped on and its text
        /// opens in a HintMenu; the menu is built on one frame and animated from the next.
        /// </summary>
        private void ProcessHintIn(GameTime gameTime)
        {
            if (this.PhaseTime > 3)
            {
                if (currentMenu == null)
                {
                    HintBoxFloor f = (HintBoxFloor)this.Player.Location.Section.Tiles[this.Player.Location.Position.X, this.Player.Location.Position.Y].Floor;
                    f.hasBeenSteppedOn = true;
                    currentMenu = new HintMenu(f.HintText);
                    
                }
                else
                {
                    currentMenu.AnimTime++;
                    if (currentMenu.AnimTime > 21)
                        this.GamePhase = Enums.GamePhase.Hint;
                }
            }
        }
        /// <summary>
        /// Confirm closes the hint.
        /// </summary>
        private void ProcessHintMenu(GameTime gameTime)
        {
            if (Globals.IsKeyPressed(Enums.Decision.Confirm))
                this.GamePhase = Enums.GamePhase.HintOut;
        }
        /// <summary>
        /// Counts AnimTime down, then clears the menu and resumes Play.
        /// </summary>
        private void ProcessHintOut(GameTime gameTime)
        {
            if (this.PhaseTime > 3)
            {
                currentMenu.AnimTime--;
                if (currentMenu.AnimTime <= 0)
                {
                    currentMenu = null;
                    this.GamePhase = Enums.GamePhase.Play;
                }
            } 
        }
        #endregion

        /* Drawing */
        #region Drawing

        public void Draw(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {            
            // Draw the level            
            DrawTiles(gameTime, graphicsDevice, spriteBatch);
            // Draw order is layering: later calls paint over earlier ones, so fires cover the
            // player and enemies, and menus and transitions cover everything.
            DrawPlayer(gameTime, graphicsDevice, spriteBatch);
            DrawCollectibles(gameTime, graphicsDevice, spriteBatch);
            DrawEnemies(gameTime, graphicsDevice, spriteBatch);
            DrawBullets(gameTime, graphicsDevice, spriteBatch);
            DrawFires(gameTime, graphicsDevice, spriteBatch);
            DrawEffects(gameTime, graphicsDevice, spriteBatch);
            DrawStats(gameTime, graphicsDevice, spriteBatch);
            DrawTitles(gameTime, graphicsDevice, spriteBatch);
            DrawCurrentMenu(gameTime, graphicsDevice, spriteBatch);
            DrawTransition(gameTime, graphicsDevice, spriteBatch);
        }

        /// <summary>
        /// Draws every tile within half a screen plus two tiles of the player's tile on each axis;
        /// positions past the section edge are resolved into neighbours by DrawTile.
        /// </summary>
        private void DrawTiles(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            // Draw those in view of the player
            for (int j = Player.Location.Position.Y - (Enums.YTilesPerScreen / 2 + 2); j < Player.Location.Position.Y + (Enums.YTilesPerScreen / 2 + 2); j++)
            {
                for (int i = Player.Location.Position.X - (Enums.XTilesPerScreen / 2 + 2); i < Player.Location.Position.X + (Enums.XTilesPerScreen / 2 + 2); i++)
                {
                    DrawTile(new Location(Player.Location.Section, i, j), gameTime, graphicsDevice, spriteBatch);
                }
            }
        }

        /// <summary>
        /// Draws a tile at a location. This location might not be this section.
        /// </summary>
        private void DrawTile(Location origLoc, GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            // The adjusted copy finds the real tile in a neighbouring section. When that neighbour
            // is not linked to the player's section ToDrawnPoint gives null, and DrawTotalTile
            // draws the edge instead from the unadjusted location, which still lies in the
            // player's section and so has a screen point.
            Location loc = new Location(origLoc.Section, origLoc.Position.X, origLoc.Position.Y, origLoc.LocFraction.X, origLoc.LocFraction.Y);
            AdjustOutOfSectionLocation(loc);
            // See if this tile should even be drawn
            Point? drawnPoint = ToDrawnPoint(loc.ToSectionPoint());
            if (IsLocInRange(loc) && drawnPoint != null)
            {
                Tile tile = loc.Section.Tiles[loc.Position.X, loc.Position.Y];

                // Draw the ground
                Texture2D floorSheet = Textures.GetGroundSheet(tile.Floor.FloorType, tile.Floor.Animation);
                Rectangle floorRect = Textures.GetFrameRectangle(floorSheet, tile.Floor.AnimFrame);
                // Sprites are centred in the tile box: a 40-pixel frame in a 32-pixel tile is
                // drawn 4 pixels to the left.
                spriteBatch.Draw(floorSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - floorRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - floorRect.Height) / 2) + this.ShakeOffset, floorRect, Color.White);
                // Draw hovering objects (cover)
                if (tile.Floor.FloorType == Enums.FloorType.Basic)
                    DrawBasicCover(drawnPoint.Value, graphicsDevice, spriteBatch, (BasicFloor)tile.Floor);

                if (tile.Block.BlockType != Enums.BlockType.Empty)
                {
                    Texture2D blockSheet = Textures.GetTileSheet(tile.Block.BlockType, tile.Block.Animation);
                    Rectangle blockRect = Textures.GetFrameRectangle(blockSheet, tile.Block.AnimFrame);
                    spriteBatch.Draw(blockSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - blockRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - blockRect.Height) / 2) + this.ShakeOffset, blockRect, Color.White);

                }
                // Oil on a block uses the block variant of the sheet at frame 0; on a non-basic
                // floor it is drawn at 80% opacity; otherwise the frame is Intensity, which
                // CheckTileOil animates.
                if (tile.Oil.AnimOilType != Enums.OilType.None)
                {
                    Texture2D oilSheet = Textures.GetOilSheet(tile.Oil.AnimOilType, false);
                    Rectangle oilRect = Textures.GetFrameRectangle(oilSheet, tile.Oil.Intensity);
                    float oilWeight = 1.0f;
                    if (tile.Block.BlockType != Enums.BlockType.Empty)
                    {
                        oilSheet = Textures.GetOilSheet(tile.Oil.AnimOilType, true);
                        oilRect = Textures.GetFrameRectangle(oilSheet, 0);
                    }
                    else if (tile.Floor.FloorType != Enums.FloorType.Basic)
                    {
                        oilSheet = Textures.GetOilSheet(tile.Oil.AnimOilType, false);
                        oilWeight = 0.8f;
                    }
                    spriteBatch.Draw(oilSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - oilRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - oilRect.Height) / 2) + this.ShakeOffset, oilRect, Color.White * oilWeight);

                }
            }
            else if (drawnPoint == null)
            {
                DrawTotalTile(origLoc, gameTime, graphicsDevice, spriteBatch, true);
            }
        }

        /// <summary>
        /// Draws the floor's cover layers numbered Data[0] + 1 to 4, reading each layer's variant
        /// from Data[cover - Data[0]] and skipping variants of 0. With Data[0] = 2, layers 3 and 4
        /// read Data[1] and Data[2].
        /// </summary>
        private void DrawBasicCover(Point drawnPoint, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, BasicFloor floor)
        {
            for (int cover = floor.Data[0] + 1; cover < 5; cover++)
            {
                if (floor.Data[cover - floor.Data[0]] > 0)
                {
                    Texture2D coverTexture = Textures.GetGroundCover(cover, floor.Data[cover - floor.Data[0]]);
                    Rectangle coverRect = Textures.GetFrameRectangle(coverTexture, 0);
                    spriteBatch.Draw(coverTexture, new Vector2(drawnPoint.X + (Enums.TILE_WIDTH - coverRect.Width) / 2, drawnPoint.Y + (Enums.TILE_LENGTH - coverRect.Height) / 2) + this.ShakeOffset, coverRect, Color.White);
                }
            }
            return;
        }
        /// <summary>
        /// Builds a four-digit index, one digit per corner (DownLeft thousands, UpLeft hundreds,
        /// UpRight tens, DownRight units), and draws the Total sheet for it. A digit is 3 when both
        /// the vertical and horizontal neighbours of that corner are not Total, 1 or 2 when only
        /// one is, 4 when only the diagonal is, and 0 when all three are Total. Digits 3, 0, 0, 1
        /// give 3001; an index of 0 draws nothing.
        /// </summary>
        private void DrawTotalTile(Location loc, GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, bool outOfRange)
        {
            Point? drawnPoint = ToDrawnPoint(loc.ToSectionPoint());

            int index = 0;
            for (Enums.Direction dir = Enums.Direction.DownLeft; dir <= Enums.Direction.DownRight; dir++)
            {
                int type;
                bool up = !IsTileTotal(loc, dir - 4); // Subtract 4 to convert diagonal to vertical
                bool left = !IsTileTotal(loc, (Enums.Direction)((int)(dir - 3) % 4)); // Add 1 thrice to convert diagonal to horizontal

                if (up && left)
                    type = 3;
                else if (up && !left)
                    type = 1;
                else if (!up && left)
                    type = 2;
                else
                {
                    bool tile = !IsTileTotal(loc, dir);
                    if (tile)
                        type = 4;
                    else
                        type = 0;
                }

                switch (dir)
                {
                    case Enums.Direction.DownLeft:
                        index += type * 1000;
                        break;
                    case Enums.Direction.DownRight:
                        index += type;
                        break;
                    case Enums.Direction.UpLeft:
                        index += type * 100;
                        break;
                    case Enums.Direction.UpRight:
                        index += type * 10;
                        break;
                    default:
                        break;
                }
            }

            if (index > 0)
                spriteBatch.Draw(Textures.GetTileSheet(Enums.BlockType.Total, index), new Vector2(drawnPoint.Value.X, drawnPoint.Value.Y) + this.ShakeOffset, Color.White);

        }
        
        /// <summary>
        /// The enemy frame advances every 4 AnimationTime ticks and wraps by the sheet's frame
        /// count; the facing is passed along with it.
        /// </summary>
        private void DrawEnemies(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            foreach (Enemy enemy in this.Enemies)
            {
                Location loc = enemy.Location;
                if (IsLocInRange(loc))
                {
                    Point? drawnPoint = ToDrawnPoint(enemy.GetSectionPoint());
                    if (drawnPoint != null)
                    {
                        if (enemy.EnemyType == Enums.EnemyType.Hopper)
                        {
                            Texture2D enemySheet = Textures.GetEnemySheet(enemy.EnemyType, enemy.Action);
                            Rectangle enemyRect = Textures.GetFrameRectangle(enemySheet, (enemy.AnimationTime / 4) % Textures.GetTotalAnimFrames(enemySheet, true), enemy.Direction);
                            spriteBatch.Draw(enemySheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - enemyRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - enemyRect.Height) / 2) + this.ShakeOffset, enemyRect, Color.White);
                        }
                        else
                        {
                            Texture2D enemySheet = Textures.GetEnemySheet(enemy.EnemyType, enemy.Action);
                            Rectangle enemyRect = Textures.GetFrameRectangle(enemySheet, (enemy.AnimationTime / 4) % Textures.GetTotalAnimFrames(enemySheet, true), enemy.Direction);
                            spriteBatch.Draw(enemySheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - enemyRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - enemyRect.Height) / 2) + this.ShakeOffset, enemyRect, Color.White);
                        }


                    }
                }
            }
        }
        /// <summary>
        /// Collectibles animate on IngameTime, one frame per 8 played frames, so they stand still
        /// while the game is paused.
        /// </summary>
        private void DrawCollectibles(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            foreach (Collectible col in this.Collectibles)
            {
                Location loc = col.Location;
                if (IsLocInRange(loc))
                {
                    Point? drawnPoint = ToDrawnPoint(loc.ToSectionPoint());
                    if (drawnPoint != null)
                    {
                        Texture2D colSheet = Textures.GetCollectibleSheet(col.CollectibleType);
                        Rectangle colRect = Textures.GetFrameRectangle(colSheet, (this.IngameTime / 8) % Textures.GetTotalAnimFrames(colSheet, false));
                        spriteBatch.Draw(colSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - colRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - colRect.Height) / 2) + this.ShakeOffset, colRect, Color.White);
                    }
                }
            }
        }
        /// <summary>
        /// A shot animates at half the normal rate, AnimationTime / 16 instead of / 8.
        /// </summary>
        private void DrawPlayer(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            Point? drawnPoint = ToDrawnPoint(this.Player.GetSectionPoint());
            if (drawnPoint != null)
            {
                Texture2D playerSheet = Textures.GetPlayerSheet(this.Player.Action, this.Player.CurrentOil);
                Rectangle playerRect;
                if (this.Player.Action == Enums.PlayerAction.Shoot)
                {
                    playerRect = Textures.GetFrameRectangle(playerSheet, (this.Player.AnimationTime / 16) % Textures.GetTotalAnimFrames(playerSheet, true), this.Player.Direction);
                }
                else
                {
                    playerRect = Textures.GetFrameRectangle(playerSheet, (this.Player.AnimationTime / 8) % Textures.GetTotalAnimFrames(playerSheet, true), this.Player.Direction);
                }

                spriteBatch.Draw(playerSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - playerRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - playerRect.Height) / 2) + this.ShakeOffset, playerRect, Color.White);

                // The invincibility aura plays faster as time runs out: one frame per 12 game
                // frames from 499 down to 250, per 8 down to 100, per 4 below that; at exactly 500
                // none is drawn.
                if (this.Player.InvincibleTime > 0)
                {
                    Texture2D effectSheet = Textures.GetEffectSheet(Enums.EffectType.Arrive);
                    if (this.Player.InvincibleTime < 500 && this.Player.InvincibleTime >= 250)
                    {
                        Rectangle invincibleRect = Textures.GetFrameRectangle(effectSheet, (this.IngameTime / 12) % Textures.GetTotalAnimFrames(effectSheet, false));
                        spriteBatch.Draw(effectSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - invincibleRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - invincibleRect.Height) / 2) + this.ShakeOffset, invincibleRect, Color.White);
                    }
                    if (this.Player.InvincibleTime < 250 && this.Player.InvincibleTime >= 100)
                    {
                        Rectangle invincibleRect = Textures.GetFrameRectangle(effectSheet, (this.IngameTime / 8) % Textures.GetTotalAnimFrames(effectSheet, false));
                        spriteBatch.Draw(effectSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - invincibleRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - invincibleRect.Height) / 2) + this.ShakeOffset, invincibleRect, Color.White);
                    }
                    if (this.Player.InvincibleTime < 100)
                    {
                        Rectangle invincibleRect = Textures.GetFrameRectangle(effectSheet, (this.IngameTime / 4) % Textures.GetTotalAnimFrames(effectSheet, false));
                        spriteBatch.Draw(effectSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - invincibleRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - invincibleRect.Height) / 2) + this.ShakeOffset, invincibleRect, Color.White);
                    }
                }
            }
        }
        /// <summary>
        /// The frame comes from CurrentRange * ActionTime + CurrentTime divided by FrameSpeed, so
        /// the animation keeps running across steps.
        /// </summary>
        private void DrawBullets(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            foreach (Projectile bullet in this.Bullets)
            {
                Location loc = bullet.Location;
                if (IsLocInRange(loc))
                {
                    Point? drawnPoint = ToDrawnPoint(bullet.GetSectionPoint());
                    if (drawnPoint != null)
                    {
                        Texture2D projSheet = Textures.GetProjectileSheet(bullet.ProjectileType);
                        Rectangle projRect = Textures.GetFrameRectangle(projSheet, ((bullet.CurrentRange * bullet.ActionTime + bullet.CurrentTime) / bullet.FrameSpeed) % Textures.GetTotalAnimFrames(projSheet, true), bullet.Direction);
                        spriteBatch.Draw(projSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - projRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - projRect.Height) / 2) + this.ShakeOffset, projRect, Color.White);
                    }
                }
            }
        }
        /// <summary>
        /// Effect frames come from CurrentTime / FrameTime; an active checkpoint also gets a
        /// sparkle drawn on IngameTime.
        /// </summary>
        private void DrawEffects(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            // Effects
            foreach (Effect ef in this.Effects)
            {
                Location loc = ef.Location;
                if (IsLocInRange(loc))
                {
                    Point? drawnPoint = ToDrawnPoint(ef.GetSectionPoint());
                    if (drawnPoint != null)
                    {
                        Texture2D effectSheet = Textures.GetEffectSheet(ef.EffectType);
                        Rectangle effectRect = Textures.GetFrameRectangle(effectSheet, (ef.CurrentTime / ef.FrameTime) % Textures.GetTotalAnimFrames(effectSheet, false));
                        spriteBatch.Draw(effectSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - effectRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - effectRect.Height) / 2) + this.ShakeOffset, effectRect, Color.White);
                    }
                }
            }

            if (this.ActiveCheckPoint != null)
            {
                if (IsLocInRange(this.ActiveCheckPoint.Location))
                {
                    Point? drawnPoint = ToDrawnPoint(this.ActiveCheckPoint.Location.ToSectionPoint());
                    if (drawnPoint != null)
                    {
                        Texture2D effectSheet = Textures.GetEffectSheet(Enums.EffectType.Sparkle);
                        Rectangle effectRect = Textures.GetFrameRectangle(effectSheet, (this.IngameTime / 8) % Textures.GetTotalAnimFrames(effectSheet, false));
                        spriteBatch.Draw(effectSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - effectRect.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - effectRect.Height) / 2) + this.ShakeOffset, effectRect, Color.White);
                    }
                }
            }
        }
        /// <summary>
        /// Two passes so every back flame is drawn before any front flame, and no back flame can
        /// cover a neighbouring tile's front flame.
        /// </summary>
        private void DrawFires(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            // Draw those in view of the player, back fires
            for (int j = Player.Location.Position.Y - (Enums.YTilesPerScreen / 2 + 2); j < Player.Location.Position.Y + (Enums.YTilesPerScreen / 2 + 2); j++)
            {
                for (int i = Player.Location.Position.X - (Enums.XTilesPerScreen / 2 + 2); i < Player.Location.Position.X + (Enums.XTilesPerScreen / 2 + 2); i++)
                {
                    DrawFire(gameTime, new Location(Player.Location.Section, i, j), graphicsDevice, spriteBatch, true);
                }
            }

            // Draw those in view of the player, front draw
            for (int j = Player.Location.Position.Y - (Enums.YTilesPerScreen / 2 + 2); j < Player.Location.Position.Y + (Enums.YTilesPerScreen / 2 + 2); j++)
            {
                for (int i = Player.Location.Position.X - (Enums.XTilesPerScreen / 2 + 2); i < Player.Location.Position.X + (Enums.XTilesPerScreen / 2 + 2); i++)
                {
                    DrawFire(gameTime, new Location(Player.Location.Section, i, j), graphicsDevice, spriteBatch, false);
                }
            }
        }
        /// <summary>
        /// Picks one of five sheets from intensity, FireIntensity * 4 / MAX_FIRE_INTENSITY, so half
        /// intensity uses sheet 2 and full uses 4. Flames are bottom-aligned in the tile and
        /// flipped whenever the current millisecond / 4 is even.
        /// </summary>
        private void DrawFire(GameTime gameTime, Location loc, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch, bool back)
        {
            AdjustOutOfSectionLocation(loc);
            // See if this tile should even be drawn
            Point? drawnPoint = ToDrawnPoint(loc.ToSectionPoint());
            if (IsLocInRange(loc) && drawnPoint != null)
            {
                Tile tile = loc.Section.Tiles[loc.Position.X, loc.Position.Y];
                if (tile.FireIntensity > -1)
                {
                    if (back == true)
                    {
                        int index = tile.FireIntensity * 4 / Enums.MAX_FIRE_INTENSITY;
                        Texture2D fireSheet = Textures.GetFireSheet(index, true);
                        SpriteEffects flip = SpriteEffects.None;
                        if ((gameTime.TotalGameTime.Milliseconds / 4) % 2 == 0)
                            flip = SpriteEffects.FlipHorizontally;
                        spriteBatch.Draw(fireSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - fireSheet.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - fireSheet.Height)) + this.ShakeOffset, null, Color.White, 0, new Vector2(0, 0), 1, flip, 0);
                    }
                    else
                    { 
                        int index = tile.FireIntensity * 4 / Enums.MAX_FIRE_INTENSITY;
                        Texture2D fireSheet = Textures.GetFireSheet(index, false);
                        SpriteEffects flip = SpriteEffects.None;
                        if ((gameTime.TotalGameTime.Milliseconds / 4) % 2 == 0)
                            flip = SpriteEffects.FlipHorizontally;
                        spriteBatch.Draw(fireSheet, new Vector2(drawnPoint.Value.X + (Enums.TILE_WIDTH - fireSheet.Width) / 2, drawnPoint.Value.Y + (Enums.TILE_LENGTH - fireSheet.Height)) + this.ShakeOffset, null, Color.White, 0, new Vector2(0, 0), 1, flip, 0);
                    }
                }
            }
            return;
        }
        /// <summary>
        /// Debug-font overlay of played frames and score, the score right-aligned 10 pixels from
        /// the screen edge.
        /// </summary>
        private void DrawStats(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            spriteBatch.DrawString(Textures.DebugFont, "Time: " + this.IngameTime, new Vector2(10, 10), Color.White);
            spriteBatch.DrawString(Textures.DebugFont, "Score: " + this.Player.Points, new Vector2(Enums.SCREEN_X - Textures.DebugFont.MeasureString("Score: " + this.Player.Points).X - 10, 10), Color.White);
        }
        /// <summary>
        /// In Start the ready text is revealed from PhaseTime 50 and complete by 100, when Play
        /// begins. In Play 'GO!' shows fully for 10 played frames, then fades with alpha (50 -
        /// (PhaseTime - 10)) / 50. In a checkpoint reload the text is revealed from PhaseTime 1 at
        /// one character per 10 frames.
        /// </summary>
        private void DrawTitles(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            if (this.GamePhase == Enums.GamePhase.Start)
            {
                if (this.PhaseTime > 50)
                {
                    string word = "Ready.....";
                    // factor is 50 / 10 = 5, so at PhaseTime 75 the substring holds (75 - 50) / 5
                    // = 5 characters.
                    int factor = 50 / word.Length;
                    spriteBatch.DrawString(Textures.DebugFontHuge, word.Substring(0, (this.PhaseTime - 50) / factor), new Vector2(640 - Textures.DebugFont.MeasureString(word).X, 310), Color.White);
                }
            }
            else if (this.GamePhase == Enums.GamePhase.Play)
            {
                if (this.IngameTime < 10)
                {
                    spriteBatch.DrawString(Textures.DebugFontHuge, "GO!", new Vector2(640 - Textures.DebugFont.MeasureString("GO!").X * 2, 360), Color.Red, 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                } else if (this.IngameTime < 60)
                {
                    spriteBatch.DrawString(Textures.DebugFontHuge, "GO!", new Vector2(640 - Textures.DebugFont.MeasureString("GO!").X * 2, 360), Color.Red * ((50 - (this.PhaseTime - 10)) / 50.0f), 0, Vector2.Zero, 2, SpriteEffects.None, 0);
                }
            }
            else if (this.GamePhase == Enums.GamePhase.ReloadCheckpoint)
            {
                if (this.PhaseTime > 1)
                {
                    string word = "Ready.....";
                    int factor = 100 / word.Length;
                    spriteBatch.DrawString(Textures.DebugFontHuge, word.Substring(0, (this.PhaseTime - 1) / factor), new Vector2(640 - Textures.DebugFont.MeasureString(word).X, 310), Color.White);
                }
            }
        }
        /// <summary>
        /// Pause and hint phases dim the screen with 40% gray. The background frame is AnimTime /
        /// 3, capped at the last frame, so opening and closing animate it; text and cursor appear
        /// only in the settled Pause, GameOver, GameWon and Hint phases. Choice i is drawn 24
        /// pixels below choice i - 1, and the cursor sits beside MenuChoice.
        /// </summary>
        private void DrawCurrentMenu(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {
            if (this.GamePhase == Enums.GamePhase.PauseIn || this.GamePhase == Enums.GamePhase.Pause || this.GamePhase == Enums.GamePhase.PauseOut
                || this.GamePhase == Enums.GamePhase.HintIn || this.GamePhase == Enums.GamePhase.Hint || this.GamePhase == Enums.GamePhase.HintOut)
            {
                spriteBatch.Draw(Textures.Gray, new Vector2(0, 0), null, Color.White * 0.4f, 0, new Vector2(0, 0), new Vector2(Enums.SCREEN_X, Enums.SCREEN_Y), SpriteEffects.None, 0);

            }
            if (currentMenu != null)
            {
                int frameTemp = currentMenu.AnimTime / 3;
                if (frameTemp >= Textures.MenuBack.Count)
                    frameTemp = Textures.MenuBack.Count - 1;
                Texture2D menuSheet = Textures.MenuBack[frameTemp];
                spriteBatch.Draw(menuSheet, new Vector2(640 - Textures.MenuBack[frameTemp].Width / 2, 360 - Textures.MenuBack[frameTemp].Height / 2), null, Color.White);

                if (this.GamePhase == Enums.GamePhase.Pause || this.GamePhase == Enums.GamePhase.GameOver || this.GamePhase == Enums.GamePhase.GameWon)
                {
                    spriteBatch.DrawString(Textures.DebugFontHuge, currentMenu.Name, new Vector2(640 - Textures.DebugFontHuge.MeasureString(currentMenu.Name).X / 2, 360 - Textures.MenuBack[frameTemp].Height / 2 + 30), Color.White);

                    for (int i = 0; i < currentMenu.Choices.Length; i++)
                    {
                        spriteBatch.DrawString(Textures.DebugFont, currentMenu.Choices[i], new Vector2(540, 360 - Textures.MenuBack[frameTemp].Height / 2 + 90 + 24 * i), Color.White);
                    }

                    spriteBatch.Draw(Textures.MenuCursor, new Vector2(520, 360 - Textures.MenuBack[frameTemp].Height / 2 + 90 + 24 * currentMenu.MenuChoice), Color.White);
                }
                if (this.GamePhase == Enums.GamePhase.Hint)
                {
                    spriteBatch.DrawString(Textures.DebugFontHuge, currentMenu.Name, new Vector2(640 - Textures.DebugFontHuge.MeasureString(currentMenu.Name).X / 2, 360 - Textures.MenuBack[frameTemp].Height / 2 + 30), Color.White);
                    spriteBatch.DrawString(Textures.DebugFont, "- Press Enter To Exit -", new Vector2(640 - Textures.DebugFont.MeasureString("- Press Enter To Exit -").X / 2, 360 - Textures.MenuBack[frameTemp].Height / 2 + 200), Color.White);
                    for (int i = 0; i < currentMenu.Choices.Length; i++)
                    {
                        spriteBatch.DrawString(Textures.DebugFont, currentMenu.Choices[i], new Vector2(640 - Textures.DebugFont.MeasureString(currentMenu.Choices[i]).X / 2, 360 - Textures.MenuBack[frameTemp].Height / 2 + 90 + 24 * i), Color.White);
                    }
                }
            }
        }
        /// <summary>
        /// Start: a black screen slides up and off over 50 frames. GoToRetry: it slides in from
        /// below over the 50 frames before ProcessRestart switches scenes. LeaveLevel: black fades
        /// in over 100 frames.
        /// </summary>
        private void DrawTransition(GameTime gameTime, GraphicsDevice graphicsDevice, SpriteBatch spriteBatch)
        {

            if (this.GamePhase == Enums.GamePhase.Start)
            {
                if (this.PhaseTime <= 50)
                {
                    // At PhaseTime 25 the cover sits at -SCREEN_Y / 2, half off the top.
                    spriteBatch.Draw(Textures.Black, new Vector2(0, -Enums.SCREEN_Y * this.PhaseTime / 50), null, Color.White, 0, new Vector2(0, 0), new Vector2(Enums.SCREEN_X, Enums.SCREEN_Y), SpriteEffects.None, 0);
                }
            }
            else if (this.GamePhase == Enums.GamePhase.GoToRetry)
            {
                spriteBatch.Draw(Textures.Black, new Vector2(0, Enums.SCREEN_Y * (50 - this.PhaseTime) / 50), null, Color.White, 0, new Vector2(0, 0), new Vector2(Enums.SCREEN_X, Enums.SCREEN_Y), SpriteEffects.None, 0);
            } 
            else if (this.GamePhase == Enums.GamePhase.LeaveLevel)
            {
                spriteBatch.Draw(Textures.Black, new Vector2(0, 0), null, Color.White * (this.PhaseTime/100.0f), 0, new Vector2(0, 0), new Vector2(Enums.SCREEN_X, Enums.SCREEN_Y), SpriteEffects.None, 0);
            }
        }
        #endregion

        /* Manipulation/Mechanics */
        #region Mechanics

        /// <summary>
        /// Gets the direction the next section is in this LevelSection
        /// </summary>
        private Enums.Direction GetSectionLink(LevelSection section1, LevelSection section2)
        {
            // The index of section2 in section1.AdjacentSegments is its Direction from section1;
            // equal or unlinked sections give None. Callers shift coordinates by one section size
            // in that direction.
            if (section1 == section2)
                return Enums.Direction.None;

            for (int i = 0; i < 8; i++)
            {
                if (section1.AdjacentSegments[i] == section2)
                    return (Enums.Direction)i;
            }

            return Enums.Direction.None;
        }
        /// <summary>
        /// True only when the location has a section and its tile lies inside that section's
        /// bounds; drawing uses it to skip positions that could not be carried into a section.
        /// </summary>
        private bool IsLocInRange(Location loc)
        {
            if (loc.Section == null)
                return false;
            if (loc.Position.X < 0)
                return false;
            if (loc.Position.Y < 0)
                return false;
            if (loc.Position.X >= Enums.TOTAL_SECTION_X)
                return false;
            if (loc.Position.Y >= Enums.TOTAL_SECTION_Y)
                return false;

            return true;
        }
        /// <summary>
        /// Compares tile positions only, ignoring sections, against half the screen plus two tiles
        /// on each axis.
        /// </summary>
        private bool CanPlayerSeeObject(Location loc1, Location loc2)
        {
            if (Math.Abs(loc1.Position.X - loc2.Position.X) > (Enums.XTilesPerScreen / 2) + 2)
                return false;
            if (Math.Abs(loc1.Position.Y - loc2.Position.Y) > (Enums.YTilesPerScreen / 2) + 2)
                return false;
            return true;
        }
        /// <summary>
        /// Turns a pixel point relative to its section into a screen point: a point in a linked
        /// section is offset by a whole section in pixels in the link direction, then the camera
        /// corner is subtracted. A point in a section not linked to the player's gives null.
        /// </summary>
        private Point? ToDrawnPoint(SectionPoint sectionPoint)
        {
            int x = 0;
            int y = 0;

            if (Player.Location.Section != sectionPoint.Section)
            {
                int dir = Array.IndexOf(Player.Location.Section.AdjacentSegments, sectionPoint.Section);
                if (dir == -1 || sectionPoint.Section == null)
                    return null;
                Extensions.MoveInDirection((Enums.Direction)dir, 1, ref x, ref y);
            }

            // For a link that moves x by +1, the point gains TOTAL_SECTION_X * TILE_WIDTH pixels
            // before the camera corner is subtracted.
            x = x * Enums.TOTAL_SECTION_X * Enums.TILE_WIDTH - this.GetCameraCorner().Position.X + sectionPoint.Position.X;
            y = y * Enums.TOTAL_SECTION_Y * Enums.TILE_LENGTH - this.GetCameraCorner().Position.Y + sectionPoint.Position.Y;


            return new Point(x, y);
        }
        /// <summary>
        /// The camera corner is the player's section point moved 640 left and 360 up, which places
        /// the player at (640, 360) on screen.
        /// </summary>
        private SectionPoint GetCameraCorner()
        {
            SectionPoint section = this.Player.GetSectionPoint();

            int x = section.Position.X;
            int y = section.Position.Y;

            x -= 640;
            y -= 360;

            section.Position = new Point(x, y);
            return section;
        }

        /// <summary>
        /// Writes ActionList and the seed into Replays/LevelNum/, named from the current date and
        /// time down to milliseconds, in the layout StartReplay reads: a header with the title and
        /// entry count after '|', the seed, then 'frame|decision' lines. The reader keys entries by
        /// frame, so their order in the file does not matter. Write errors are ignored and the
        /// writer is closed in finally.
        /// </summary>
        public void SaveReplay()
        {
            // An empty prefix makes the paths relative to the working directory, the same base
            // StartReplay lists from.
            string location = "";
            
            if (!Directory.Exists(location + "Replays" + Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(location + "Replays" + Path.DirectorySeparatorChar);
            }

            if (!Directory.Exists(location + "Replays" + Path.DirectorySeparatorChar + LevelNum + Path.DirectorySeparatorChar))
            {
                Directory.CreateDirectory(location + "Replays" + Path.DirectorySeparatorChar + LevelNum + Path.DirectorySeparatorChar);
            }

            DateTime dt = DateTime.Now;
            string file = location + "Replays" + Path.DirectorySeparatorChar + this.LevelNum + Path.DirectorySeparatorChar + dt.Year + "-" + dt.Month + "-" + dt.Day + "-" + dt.Hour + "-" + dt.Minute + "-" + dt.Second + "-" + dt.Millisecond + ".txt";
            using (FileStream fs = File.Create(file))
            {
                StreamWriter w = new StreamWriter(fs);
                try
                {
                    // The count must match the lines that follow, since the reader reads exactly
                    // that many.
                    w.WriteLine("Replay of " + this.LevelName + "|" + this.ActionList.Count);
                    w.WriteLine(this.randomSeed);
                    foreach (KeyValuePair<int, Enums.Decision> action in ActionList)
                        w.WriteLine(action.Key + "|" + (int)action.Value);
                }
                catch (Exception)
                {
                }
                finally
                {
                    w.Close();
                }
            }

        }
        #endregion

        #endregion
    }
}
