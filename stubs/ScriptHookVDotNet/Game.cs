// Stand-in for ScriptHookVDotNet's script host and game world (v2 API): Script, Game, the player, World and
// its scripted cameras. The host (the example program, the tests) creates the script, seats the player and
// runs the frames, pressing the game's controls in them.
using System;
using System.Windows.Forms;
using GTA.Math;

namespace GTA
{
    public abstract class Script
    {
        public event EventHandler Tick;

        public event KeyEventHandler KeyDown;

        /// <summary>The host's part: a key the player pressed.</summary>
        public void RaiseKeyDown(Keys key)
        {
            if (KeyDown != null)
                KeyDown(this, new KeyEventArgs(key));
        }

        /// <summary>The host's part: one frame of the game, in which the given controls are just pressed.</summary>
        public void RunFrame(params Control[] pressed)
        {
            Game.NextFrame(pressed);
            if (Tick != null)
                Tick(this, EventArgs.Empty);
        }
    }

    public static class Game
    {
        private static Control[] _pressed = new Control[0];

        static Game()
        {
            Player = new Player();
        }

        public static Player Player { get; private set; }

        public static int FrameCount { get; private set; }

        public static bool IsControlJustPressed(int inputGroup, Control control)
        {
            return Array.IndexOf(_pressed, control) >= 0;
        }

        internal static void NextFrame(Control[] pressed)
        {
            FrameCount++;
            _pressed = pressed;
        }
    }

    public sealed class Player
    {
        public Player()
        {
            Character = new Ped();
        }

        public Ped Character { get; private set; }
    }

    public sealed class Ped
    {
        public Vehicle CurrentVehicle { get; private set; }

        public void SetIntoVehicle(Vehicle vehicle, VehicleSeat seat)
        {
            CurrentVehicle = vehicle;
        }
    }

    public enum VehicleSeat
    {
        Driver = -1
    }

    public enum Control
    {
        FrontendDown = 187,
        FrontendUp = 188,
        FrontendAccept = 201,
        FrontendCancel = 202
    }

    public static class World
    {
        /// <summary>The scripted camera the game renders through; null for the game's own camera.</summary>
        public static Camera RenderingCamera { get; set; }

        public static Camera CreateCamera(Vector3 position, Vector3 rotation, float fieldOfView)
        {
            return new Camera { Position = position };
        }
    }

    public sealed class Camera
    {
        public Vector3 Position { get; set; }

        /// <summary>The stand-in's own: the point the camera was last pointed at.</summary>
        public Vector3 PointedAt { get; private set; }

        public void PointAt(Vector3 target)
        {
            PointedAt = target;
        }

        public void Destroy()
        {
            if (World.RenderingCamera == this)
                World.RenderingCamera = null;
        }
    }
}
