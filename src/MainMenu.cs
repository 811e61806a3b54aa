/*
 * Builds the shop's first menu for one vehicle and runs it with its submenus every frame.
 * BuildMenuFor must come first: it makes a mod list for each ModNames slot the vehicle has mods
 * in, rebuilds the five modification menus, binds each list or menu to an item here and keeps the
 * vehicle for later. Camera.Start must also run before any list opens, since the change handler
 * moves the shared Camera. Process then hands each frame's controls to this menu, every list and
 * every modification menu; only the visible one reacts.
 */
using System.Collections.Generic;
using System.Drawing;
using GTA;
using GTA.Native;
using NativeUI;

namespace BennysMotorworks
{
    /// <summary>
    /// The shop's first menu: a list for each body part the vehicle has mods for, and the five
    /// modification menus.
    /// </summary>
    public class MainMenu : UIMenu
    {
        /// <summary>
        /// The slots that get a mod list, keyed by their VehicleMod number. The wheels are WheelMenu's.
        /// </summary>
        public static Dictionary<int, ModPreviewInfo> ModNames = new Dictionary<int, ModPreviewInfo>
        {
            { (int)VehicleMod.Spoilers, new ModPreviewInfo("Spoilers", CameraPosition.Car) },
            { (int)VehicleMod.FrontBumper, new ModPreviewInfo("Front Bumper", CameraPosition.FrontBumper) },
            { (int)VehicleMod.RearBumper, new ModPreviewInfo("Rear Bumper", CameraPosition.RearBumper) },
            { (int)VehicleMod.SideSkirt, new ModPreviewInfo("Side Skirts", CameraPosition.Car) },
            { (int)VehicleMod.Exhaust, new ModPreviewInfo("Exhaust", CameraPosition.Car) },
            { (int)VehicleMod.Frame, new ModPreviewInfo("Roll Cage", CameraPosition.Car) },
            { (int)VehicleMod.Grille, new ModPreviewInfo("Grille", CameraPosition.Grille) },
            { (int)VehicleMod.Hood, new ModPreviewInfo("Hood", CameraPosition.Car) },
            { (int)VehicleMod.Fender, new ModPreviewInfo("Left Fender", CameraPosition.Car) },
            { (int)VehicleMod.RightFender, new ModPreviewInfo("Right Fender", CameraPosition.Car) },
            { (int)VehicleMod.Roof, new ModPreviewInfo("Roof", CameraPosition.Car) },
            { (int)VehicleMod.Engine, new ModPreviewInfo("Engine", CameraPosition.Car) },
            { (int)VehicleMod.Brakes, new ModPreviewInfo("Brakes", CameraPosition.Car) },
            { (int)VehicleMod.Transmission, new ModPreviewInfo("Transmission", CameraPosition.Car) },
            { (int)VehicleMod.Horns, new ModPreviewInfo("Horns", CameraPosition.Car) },
            { (int)VehicleMod.Suspension, new ModPreviewInfo("Suspension", CameraPosition.Car) },
            { (int)VehicleMod.Armor, new ModPreviewInfo("Armor", CameraPosition.Car) },
            { (int)VehicleMod.PlateHolder, new ModPreviewInfo("Plate Holder", CameraPosition.BackPlate) },
            { (int)VehicleMod.VanityPlates, new ModPreviewInfo("Vanity Plates", CameraPosition.FrontPlate) },
            { (int)VehicleMod.TrimDesign, new ModPreviewInfo("Trim Design", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.Ornaments, new ModPreviewInfo("Ornaments", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.Dashboard, new ModPreviewInfo("Dashboard", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.DialDesign, new ModPreviewInfo("Dials", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.DoorSpeakers, new ModPreviewInfo("Door Speakers", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.Seats, new ModPreviewInfo("Seats", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.SteeringWheels, new ModPreviewInfo("Steering Wheel", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.ColumnShifterLevers, new ModPreviewInfo("Shifter", CameraPosition.Interior, VehicleDoor.FrontLeftDoor, VehicleDoor.FrontRightDoor) },
            { (int)VehicleMod.Plaques, new ModPreviewInfo("Plaques", CameraPosition.Plaque) },
            { (int)VehicleMod.Speakers, new ModPreviewInfo("Speakers", CameraPosition.Trunk, VehicleDoor.Trunk) },
            { (int)VehicleMod.Trunk, new ModPreviewInfo("Trunk", CameraPosition.Trunk, VehicleDoor.Trunk) },
            { (int)VehicleMod.Hydraulics, new ModPreviewInfo("Hydraulics", CameraPosition.Trunk, VehicleDoor.Trunk) },
            { (int)VehicleMod.EngineBlock, new ModPreviewInfo("Engine Block", CameraPosition.Engine, VehicleDoor.Hood) },
            { (int)VehicleMod.AirFilter, new ModPreviewInfo("Air Filter", CameraPosition.Engine, VehicleDoor.Hood) },
            { (int)VehicleMod.Struts, new ModPreviewInfo("Struts", CameraPosition.Engine, VehicleDoor.Hood) },
            { (int)VehicleMod.ArchCover, new ModPreviewInfo("Arch Covers", CameraPosition.Car) },
            { (int)VehicleMod.Aerials, new ModPreviewInfo("Aerials", CameraPosition.Car) },
            { (int)VehicleMod.Trim, new ModPreviewInfo("Trim", CameraPosition.Car) },
            { (int)VehicleMod.Tank, new ModPreviewInfo("Tank", CameraPosition.Tank) },
            { (int)VehicleMod.Windows, new ModPreviewInfo("Windows", CameraPosition.Car) },
            { (int)VehicleMod.Livery, new ModPreviewInfo("Livery", CameraPosition.Car) }
        };

        /// <summary>
        /// Created once and rebuilt for each vehicle by BuildMenuFor. Each must implement IModMenu,
        /// or the casts in BuildMenuFor and Process throw.
        /// </summary>
        private readonly ResprayMenu _resprayMenu = new ResprayMenu();
        private readonly WheelMenu _wheelMenu = new WheelMenu();
        private readonly HeadlightsMenu _headlightsMenu = new HeadlightsMenu();
        private readonly PlateMenu _plateMenu = new PlateMenu();
        private readonly TurboMenu _turboMenu = new TurboMenu();

        /// <summary>
        /// The five modification menus, by the name of the item that opens each.
        /// </summary>
        private readonly Dictionary<string, UIMenu> _modMenus;

        /// <summary>
        /// This vehicle's mod lists, each with the slot it lists.
        /// </summary>
        private readonly Dictionary<UIMenu, ModPreviewInfo> _modLists = new Dictionary<UIMenu, ModPreviewInfo>();

        /// <summary>
        /// Set by BuildMenuFor and read by the menu-change handler, so no list may open before a
        /// build.
        /// </summary>
        private Vehicle _vehicle;

        public MainMenu() : base("", "CATEGORIES")
        {
            SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            // The keys become the item captions on this menu.
            _modMenus = new Dictionary<string, UIMenu>
            {
                { "Respray", _resprayMenu },
                { "Wheels", _wheelMenu },
                { "Lights", _headlightsMenu },
                { "Plates", _plateMenu },
                { "Turbo", _turboMenu }
            };

            // Opening a mod list opens its parts and frames them; going back from it shuts them and
            // frames the whole car again.
            OnMenuChange += (oldMenu, newMenu, forward) =>
            {
                // On a back step, newMenu is this menu, which is not an IModMenu, so OnOpen runs
                // only when entering a menu.
                var modMenu = newMenu as IModMenu;
                if (modMenu != null)
                    modMenu.OnOpen();

                ModPreviewInfo mod;
                // Going forward, the list being entered is looked up; going back, the list being
                // left. Modification menus are not in _modLists, so they stop here and leave doors
                // and camera alone.
                if (!_modLists.TryGetValue(forward ? newMenu : oldMenu, out mod))
                    return;

                // For example, entering Engine Block opens the hood and frames
                // CameraPosition.Engine; backing out closes the hood and frames the whole car.
                foreach (var part in mod.OpenParts)
                {
                    if (forward)
                        _vehicle.OpenDoor(part, false, false);
                    else
                        _vehicle.CloseDoor(part, false);
                }

                Camera.MainCameraPosition = forward ? mod.CameraPosition : CameraPosition.Car;
            };
        }

        /// <summary>
        /// A list of the vehicle's mods in one slot, "Stock" first, or null when it has none there.
        /// Highlighting previews a mod, activating fits it and closing puts the fitted one back.
        /// </summary>
        public static UIMenu TryCreateModListMenu(Vehicle vehicle, int modType)
        {
            // A count of zero means no list, so the slot gets no item.
            var count = Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, vehicle.Handle, modType);
            if (count == 0)
                return null;

            // ModNames[modType] throws for a slot not in ModNames, so callers pass only its keys.
            var modMenu = new UIMenu("", ModNames[modType].Name.ToUpper());
            modMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            // The mod fitted now, or -1 for none, which matches the "Stock" item's index. This
            // local is shared by every handler below.
            var fitted = Function.Call<int>(Hash.GET_VEHICLE_MOD, vehicle.Handle, modType);

            // Item n is mod n - 1, so "Stock" stands for mod -1, no mod.
            for (var index = -1; index < count; index++)
            {
                // Names are the game's label text for each mod. For count 3 the items are Stock,
                // mod 0, mod 1 and mod 2, and a fitted value of 1 badges the third item.
                var name = index < 0
                    ? "Stock"
                    : Function.Call<string>(Hash._GET_LABEL_TEXT,
                        Function.Call<string>(Hash.GET_MOD_TEXT_LABEL, vehicle.Handle, modType, index));
                var modItem = new UIMenuItem(name);

                if (index == fitted)
                    modItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);

                // A for loop's variable is one variable shared by all iterations, so without this
                // copy every handler would see the final value, count.
                var mod = index;
                modItem.Activated += (menu, item) =>
                {
                    // Updating fitted makes the close handler restore the newly chosen mod rather
                    // than the one fitted when the list was built.
                    fitted = mod;
                    Function.Call(Hash.SET_VEHICLE_MOD, vehicle.Handle, modType, mod, false);

                    // Clears every badge first, so exactly one item carries the car badge.
                    menu.MenuItems.ForEach(x => x.SetRightBadge(UIMenuItem.BadgeStyle.None));
                    item.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                };

                modMenu.AddItem(modItem);
            }

            // Highlighting previews without fitting: item 0 sets mod -1, which is stock.
            // RefreshIndex raises no index change, so the car keeps its fitted mod until the
            // selection moves.
            modMenu.OnIndexChange += (menu, index) =>
                Function.Call(Hash.SET_VEHICLE_MOD, vehicle.Handle, modType, index - 1, false);

            // Backing out restores fitted, undoing any preview that was not activated.
            modMenu.OnMenuClose += menu =>
                Function.Call(Hash.SET_VEHICLE_MOD, vehicle.Handle, modType, fitted, false);

            modMenu.RefreshIndex();

            return modMenu;
        }

        /// <summary>
        /// Rebuilds every list and menu for the vehicle, leaving out those it has nothing for.
        /// </summary>
        public void BuildMenuFor(Vehicle vehicle)
        {
            // Clear drops the old items and their bindings. Clearing _modLists stops Process from
            // running the previous vehicle's lists.
            Clear();
            _modLists.Clear();
            _vehicle = vehicle;

            foreach (var mod in ModNames)
            {
                // PlateMenu lists the plate slots.
                if (mod.Key == (int)VehicleMod.PlateHolder || mod.Key == (int)VehicleMod.VanityPlates)
                    continue;

                // Slots with no mods return null and get no item.
                var modMenu = TryCreateModListMenu(vehicle, mod.Key);
                if (modMenu == null)
                    continue;

                // Registering the list drives door and camera handling in the change handler and
                // makes Process run it.
                _modLists.Add(modMenu, mod.Value);
                AddMenu(mod.Value.Name, modMenu);
            }

            // Each modification menu is rebuilt before HasItems is read, so the check reflects
            // this vehicle.
            _resprayMenu.BuildMenuFor(vehicle);
            _wheelMenu.BuildMenuFor(vehicle);
            _headlightsMenu.BuildMenuFor(vehicle);
            _plateMenu.BuildMenuFor(vehicle);
            _turboMenu.BuildMenuFor(vehicle);

            foreach (var menu in _modMenus)
            {
                // Menus with nothing for this vehicle get no item.
                if (((IModMenu)menu.Value).HasItems)
                    AddMenu(menu.Key, menu.Value);
            }

            // Starts the selection on the first item.
            RefreshIndex();
        }

        private void AddMenu(string name, UIMenu menu)
        {
            var item = new UIMenuItem(name);
            AddItem(item);
            // Binding makes selecting the item open the menu and sets this menu as its parent, so
            // going back returns here and raises this menu's change handler.
            BindMenuToItem(menu, item);
        }

        /// <summary>
        /// Runs every frame: this menu, its mod lists and each modification menu.
        /// </summary>
        public void Process()
        {
            // This menu is handled before its lists. A press that opens a list reaches that list
            // in the same pass, so UIMenu's check that skips controls in the frame a menu is shown
            // keeps one press from acting twice.
            ProcessControl();
            ProcessMouse();
            Draw();

            // Every list is processed, but ProcessControl does nothing for a hidden list, and Draw
            // of a hidden list only forgets its last drawing.
            foreach (var modMenu in _modLists.Keys)
            {
                modMenu.ProcessControl();
                modMenu.ProcessMouse();
                modMenu.Draw();
            }

            // Modification menus are processed last, through their IModMenu Process.
            foreach (var menu in _modMenus.Values)
            {
                ((IModMenu)menu).Process();
            }
        }
    }
}
