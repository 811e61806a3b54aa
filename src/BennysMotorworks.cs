using System;
using System.Windows.Forms;
using GTA;

namespace BennysMotorworks
{
    /// <summary>
    /// The script the game's script host creates: opens the shop for the player's vehicle and runs
    /// its menus every frame.
    /// </summary>
    public class BennysMotorworks : Script
    {
        /// <summary>
        /// The key that opens the shop while the player sits in a vehicle.
        /// </summary>
        public const Keys ShopKey = Keys.F7;

        /// <summary>
        /// Work a menu defers to the next tick, run once there while WheelsDirty is set.
        /// </summary>
        public static Action WheelAction;
        public static bool WheelsDirty;

        private readonly MainMenu _mainMenu = new MainMenu();
        private bool _isOpen;

        public BennysMotorworks()
        {
            _mainMenu.OnMenuClose += menu =>
            {
                _isOpen = false;
                Camera.Stop();
            };

            Tick += OnTick;
            KeyDown += OnKeyDown;
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (WheelsDirty)
            {
                WheelsDirty = false;
                WheelAction();
            }

            _mainMenu.Process();
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            var vehicle = Game.Player.Character.CurrentVehicle;
            if (e.KeyCode != ShopKey || vehicle == null || _isOpen)
                return;

            _isOpen = true;
            _mainMenu.BuildMenuFor(vehicle);
            Camera.Start(vehicle);
            _mainMenu.Visible = true;
        }
    }
}
