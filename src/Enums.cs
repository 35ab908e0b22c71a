/*
 * Collects the game's shared constants and the enums that name block, enemy, floor, oil, effect,
 * projectile, menu and phase kinds. Screen and tile sizes feed the derived tiles-per-screen
 * counts. The oil-speed runs in Powerup, CollectibleType, OilType, EffectType, EnemyAction and the
 * projectile shots keep the same SuperSlow-to-Instant order at fixed offsets from each other, so
 * adding a constant maps one onto another.
 */
using System;

using Microsoft.Xna.Framework;

namespace OilGame
{
    public class Enums
    {
        // Screen Size
        public const int SCREEN_X = 1280;
        public const int SCREEN_Y = 720;

        /// <summary>
        /// 1280 / 32 gives 40 whole tiles across.
        /// </summary>
        public static int XTilesPerScreen { get { return SCREEN_X / TILE_WIDTH; } }
        /// <summary>
        /// 720 / 32 is 22.5, which integer division truncates to 22, leaving a 16-pixel strip that
        /// no whole tile row covers.
        /// </summary>
        public static int YTilesPerScreen { get { return SCREEN_Y / TILE_LENGTH; } }

        // For Level Generation
        public const int TOTAL_SECTION_X = 20;
        public const int TOTAL_SECTION_Y = 20;
        public const int TILE_LENGTH = 32;
        public const int TILE_WIDTH = 32;
        public const int TILE_PIECES = 4;

        public const int START_LIVES = 3;
        public const int MAX_FIRE_INTENSITY = 800;
        public const int FIRE_ANIM_TIME = 4;
        public const int MAX_OIL_SEVERITY = 8;

        public const int MAX_REPLAYS = 20;

        /// <summary>
        /// Total is 9, the count of the members above it; the members below it continue from 10.
        /// </summary>
        public enum BlockType
        {
            Empty = 0,
            Basic = 1,
            Indestructible = 2,
            OilTrap = 3,
            EnemySpawner = 4,
            Burnable = 5,
            Lighter = 6,
            Torch = 7,
            TextBox = 8,

            Total = 9,
            OneSide = 10,
            Pipe = 11,
            ArrowTrap = 12,
            Timed = 13,
            Regenerator = 14,
            ExplosionOnly = 15,
            Explosion = 16,
            Alchemic = 17,
            Fireworks = 18,
            Win = 19,
            TorchRemoved = 20,
            SectionLock = 21,
            Cannon = 22,
        }

        public enum EnemyType
        {
            None = 0,
            Patroller = 1,
            Homer = 2,
            Hopper = 3,
            FireSpreader = 4,
            FireShooter = 5,
            Launcher = 6,
        }

        /// <summary>
        /// The four straight directions run Down, Left, Up, Right, a clockwise turn on a y-down
        /// screen, so (d + 1) % 4 turns a quarter clockwise and (d + 2) % 4 reverses. Each diagonal
        /// 4 + k lies between straight directions k and (k + 1) % 4, e.g. UpLeft (5) lies between
        /// Left (1) and Up (2).
        /// </summary>
        public enum Direction
        {
            None = -1,
            Down = 0,
            Left = 1,
            Up = 2,
            Right = 3,
            DownLeft = 4,
            UpLeft = 5,
            UpRight = 6,
            DownRight = 7,
        }

        /// <summary>
        /// Each member is three lower than the same-named CollectibleType, e.g. FastOil is 7 here
        /// and 10 there; the oil members are OilType plus 2.
        /// </summary>
        public enum Powerup
        {
            Invincible = 0,
            StopFire = 1,
            PowerBall = 2,
            SuperSlowOil = 3,
            SlowOil = 4,
            NormalOil = 5,
            SemiFastOil = 6,
            FastOil = 7,
            SuperFastOil = 8,
            InstantOil = 9
        }

        public enum CollectibleType
        {
            None = 0,
            Point = 1,
            ExtraLife = 2,
            Invincible = 3,
            StopFire = 4,
            PowerBall = 5,
            SuperSlowOil = 6,
            SlowOil = 7,
            NormalOil = 8,
            SemiFastOil = 9,
            FastOil = 10,
            SuperFastOil = 11,
            InstantOil = 12,
            Stamp = 13,
            Balloon = 14
        }

        /// <summary>
        /// SuperSlow to Instant run 1..7; EffectType splats are these plus 3, EnemyAction stuck
        /// states plus 1 and ProjectileType shots minus 1, e.g. Fast (5) maps to FastSplat 8,
        /// FastStuck 6 and FastShot 4.
        /// </summary>
        public enum OilType
        {
            None = 0,
            SuperSlow = 1,
            Slow = 2,
            Normal = 3,
            SemiFast = 4,
            Fast = 5,
            SuperFast = 6,
            Instant = 7
        }

        public enum EffectType
        {
            Smoke = 0,
            Flare = 1,
            Wisp = 2,
            Explosion = 3,
            SuperSlowSplat = 4,
            SlowSplat = 5,
            NormalSplat = 6,
            SemiFastSplat = 7,
            FastSplat = 8,
            SuperFastSplat = 9,
            InstantSplat = 10,
            BigExplosion = 11,
            Crumble = 12,
            Sparkle = 13,
            Arrive = 14,
            Portal = 15,
            CollectSparkle = 16,
            BalloonPop = 17
        }

        public enum EnemyAction
        {
            Idle = 0,
            Walk = 1,
            SuperSlowStuck = 2,
            SlowStuck = 3,
            NormalStuck = 4,
            SemiFastStuck = 5,
            FastStuck = 6,
            SuperFastStuck = 7,
            InstantStuck = 8,
            Death = 9,
            Jump = 10,
            Shoot = 11
        }

        public enum FloorType
        {
            Basic = 0,
            ForceDirection = 1,
            NonFlammable = 2,
            RetainFire = 3,
            Spiked = 4,
            HintBox = 5,
            OilGeyser = 6,
            StopDirection = 7,
        }

        public enum GamePhase
        {
            None = 0,
            Play = 1,
            Dying = 2,
            GameOver = 3,
            Start = 4,

            Winning = 5,
            GameWon = 6,

            PauseIn = 7,
            Pause = 8,
            LeaveLevel = 9, 
            PauseOut = 10,
            GoToRetry = 11,

            NextLevel = 12,

            HintIn = 13,
            HintOut = 14,
            Hint = 15,
            NextReplay = 16,
            ReloadCheckpoint = 17
        }

        public enum MenuType
        {
            Ground = 0,
            Block = 1,
            Oil = 2,
            Fire = 3,
            Player = 4,
            Collectible = 5,
            Enemy = 6,
            Delete = 7,
            New = 8,
            Save = 9,
            Home = 10,
            Exit = 11
        }

        public enum PlayerAction
        {
            Idle = 0,
            Walk = 1,
            Shoot = 2,
            FireDeath = 3,
            Tumble = 4,
            BurstDeath = 5,
            Win = 6,
            Dead = 7
        }

        /// <summary>
        /// The shots follow OilType minus 1, but the balls have no SemiFast entry, so OilType plus
        /// 9 reaches the matching ball only up to Normal (3 gives NormalBall 12); FastBall is 13,
        /// not 14.
        /// </summary>
        public enum ProjectileType
        {
            SuperSlowShot = 0,
            SlowShot = 1,
            NormalShot = 2,
            SemiFastShot = 3,
            FastShot = 4,
            SuperFastShot = 5,
            InstantShot = 6,
            Fireball = 7,
            Arrow = 8,
            FireArrow = 9,
            SuperSlowBall = 10,
            SlowBall = 11,
            NormalBall = 12,
            FastBall = 13,
            SuperFastBall = 14,
            InstantBall = 15,
            Cannonball = 16
        };

        /// <summary>
        /// Action takes 0, so the four directional members equal Direction plus 1: Decision.Left
        /// (2) matches Direction.Left (1).
        /// </summary>
        public enum Decision
        {
            None = -1,
            Action = 0,
            Down = 1,
            Left = 2,
            Up = 3,
            Right = 4,
            Cancel = 5,
            Confirm = 6
        }

        /// <summary>
        /// Implicit values 0, 1 and 2 in declaration order.
        /// </summary>
        public enum Difficulty
        {
            Easy, Normal, Hard
        }

        public enum CompletionType
        {
            Points, LevelCompletion, Time
        }

        /// <summary>
        /// Title holds 10; used as an index into Audio.GetSong, it would select the music file
        /// named with the "10)" prefix.
        /// </summary>
        public enum Song
        {
            Title = 10
        }
    }
}
