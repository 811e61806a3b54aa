/*
 * Builds a two-item menu that switches a vehicle's turbo toggle mod off or on. BuildMenuFor reads
 * the current state into TurboOn, badges the matching item and attaches three handlers: moving the
 * highlight previews the state on the vehicle, activating an item commits it, and closing the menu
 * writes TurboOn back so an uncommitted preview is undone. Process runs this menu's control, mouse
 * and draw pass, then the same pass for each entry in _children.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GTA;
using GTA.Native;
using NativeUI;

namespace BennysMotorworks
{
    public class TurboMenu : UIMenu, IModMenu
    {
        public bool HasItems { get; set; }

        private List<UIMenu> _children;
        /// <summary>
        /// Kept so the next BuildMenuFor can detach this handler, whose lambda captures the
        /// previous vehicle.
        /// </summary>
        private IndexChangedEvent _preview;
        private MenuCloseEvent _restore;

        /// <summary>
        /// Holds the committed turbo state that is restored when the menu closes. It starts as the
        /// vehicle's state when the menu is built.
        /// </summary>
        public bool TurboOn;

        public TurboMenu() : base("", "TURBO")
        {
            SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));
            _children = new List<UIMenu>();
        }

        public void OnOpen()
        {
        }

        public void BuildMenuFor(Vehicle lowrider)
        {
            // The handlers of an earlier build are taken off, so only this vehicle's stay attached.
            Clear();
            // On the first build both fields are null, and removing a null delegate leaves the
            // event unchanged.
            OnIndexChange -= _preview;
            OnMenuClose -= _restore;

            var noneItem = new UIMenuItem("None");
            var turboItem = new UIMenuItem("Turbo Tuning");

            noneItem.SetRightBadge(UIMenuItem.BadgeStyle.None);
            turboItem.SetRightBadge(UIMenuItem.BadgeStyle.None);

            // Read from the vehicle on each build, so reopening the menu for another vehicle
            // starts from that vehicle's state.
            TurboOn = Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, lowrider.Handle, (int) VehicleToggleMod.Turbo);
            if (TurboOn)
            {
                turboItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
            }
            else
            {
                noneItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
            }

            noneItem.Activated += (menu, item) =>
            {
                // Badges go by position: None is added first (index 0) and Turbo second (index 1).
                MenuItems[1].SetRightBadge(UIMenuItem.BadgeStyle.None);
                MenuItems[0].SetRightBadge(UIMenuItem.BadgeStyle.Car);

                Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle,
                            (int)VehicleToggleMod.Turbo, false);
                TurboOn = false;
            };

            turboItem.Activated += (menu, item) =>
            {
                MenuItems[1].SetRightBadge(UIMenuItem.BadgeStyle.Car);
                MenuItems[0].SetRightBadge(UIMenuItem.BadgeStyle.None);

                Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle,
                            (int)VehicleToggleMod.Turbo, true);
                TurboOn = true;
            };

            OnIndexChange += _preview = ((sender, index) =>
            {
                // Index 1 is the Turbo item, so highlighting it turns the turbo on and
                // highlighting None turns it off, without committing either.
                Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle,
                    (int) VehicleToggleMod.Turbo, (index == 1));
            });

            OnMenuClose += _restore = (sender) =>
            {
                Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle,
                   (int)VehicleToggleMod.Turbo, TurboOn);
            };


            AddItem(noneItem);
            AddItem(turboItem);
            RefreshIndex();

            HasItems = MenuItems.Count > 0;
        }

        public new void Process()
        {
            ProcessControl();
            ProcessMouse();

            Draw();

            foreach (var child in _children)
            {
                child.ProcessControl();
                child.ProcessMouse();
                child.Draw();
            }
        }
    }
}
