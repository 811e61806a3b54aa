/*
 * Builds the wheel menu for a vehicle with four submenus: wheel type, wheel color, tyres and tyre
 * smoke. BuildMenuFor first reads the vehicle's committed wheel type and mod, tyre, custom-tyre
 * flag, wheel color and smoke settings into public fields, then creates each submenu, with
 * CreateWheelTypeMenu supplying one mod list per wheel type. In the submenus, moving the highlight
 * previews a choice on the vehicle, activating an item commits it by updating these fields and the
 * badges, and closing writes the committed fields back. For wheel types 8 and 9 the front-wheel
 * mods are grouped in blocks of 31 per tyre entry, which links the tyre choice to the mod index.
 * Process drives this menu and every submenu in _children each time it is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using GTA;
using GTA.Native;
using NativeUI;
 
namespace BennysMotorworks
{
    public class WheelMenu : UIMenu, IModMenu
    {
        public bool HasItems { get; set; }

        private string[] _wheelTypes;

        /// <summary>
        /// Committed pair of wheel type and front-wheel mod index; Item1 matches the position in
        /// _wheelTypes, Item2 the mod within that type.
        /// </summary>
        public Tuple<int, int> WheelType;
        /// <summary>
        /// Committed tyre entry, an index into _tyres; for types 8 and 9 it also picks which block
        /// of 31 mods CreateWheelTypeMenu lists.
        /// </summary>
        public int Tyre;
        public bool IsCustomTyre;
        public int WheelColor;
        public Color TyreSmokeColor;
        public bool IsSmokeOn;

        /// <summary>
        /// All KnownColor values; the smoke menu offers only the slice from index 28 up to eight
        /// before the end, so smoke item n (n at least 1) maps to _colors[n + 27].
        /// </summary>
        private KnownColor[] _colors;
        private string[] _tyres;

        /// <summary>
        /// Every submenu made by BuildMenuFor plus those added by WheelAction; Process drives all
        /// of them.
        /// </summary>
        private List<UIMenu> _children;
        /// <summary>
        /// Kept so the next build can detach the camera handler before attaching a new one.
        /// </summary>
        private MenuCloseEvent _resetCamera;

        public WheelMenu() : base("", "WHEELS")
        {
            // Order matters: position i in this array becomes wheel type i, and positions 8 and 9
            // are the types with tyre blocks.
            _wheelTypes = new[]
            {
                "Sport",
                "Muscle",
                "Lowrider",
                "SUV",
                "Offroad",
                "Tuner",
                "Bike Wheels",
                "High End",
                "Benny's Originals",
                "Benny’s Bespoke"
            };

            _tyres = new[]
            {
                "Stock",
                "Thin White",
                "White",
                "Fat White",
                "Red",
                "Blue",
                "Atomic"
            };

            SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            _children = new List<UIMenu>();
        }

        public void OnOpen()
        {
            // The close handler attached in BuildMenuFor moves the camera back to the car.
            Camera.MainCameraPosition = CameraPosition.Wheels;
        }

        public void BuildMenuFor(Vehicle lowrider)
        {
            Clear();
            // Emptied as well, otherwise Process would keep driving submenus from an earlier
            // build.
            _children.Clear();

            WheelType = new Tuple<int, int>(Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, lowrider.Handle),
                    Function.Call<int>(Hash.GET_VEHICLE_MOD, lowrider.Handle, (int)VehicleMod.FrontWheels));

            // Block index of the mod: mod 65 gives Tyre 2 (integer division by 31), and 65 % 31 =
            // 3 is its place inside the block.
            Tyre = WheelType.Item2 / 31;

            IsCustomTyre =
                Function.Call<bool>(Hash.GET_VEHICLE_MOD_VARIATION, lowrider.Handle, (int)VehicleMod.FrontWheels);

            // Item2 of the extra colors is treated as the wheel color; Item1 is passed back
            // unchanged whenever the wheel color is written.
            WheelColor = ResprayMenu.GetVehicleExtraColors(lowrider).Item2;

            // Wheel types menu
            var wheelTypeMenu = new UIMenu("", "WHEEL TYPES");
            wheelTypeMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            var wheelTypeItem = new UIMenuItem("Wheel Type");
            AddItem(wheelTypeItem);

            BindMenuToItem(wheelTypeMenu, wheelTypeItem);
            _children.Add(wheelTypeMenu);

            for (var i = 0; i < _wheelTypes.Length; i++)
            {
                var typeItem = new UIMenuItem(_wheelTypes[i]);
                wheelTypeMenu.AddItem(typeItem);

                // The vehicle is switched to type i before CreateWheelTypeMenu runs, because that
                // method reads the mod count and labels from the vehicle as it currently is.
                lowrider.WheelType = (VehicleWheelType)i;
                var typeMenu = CreateWheelTypeMenu(lowrider, i);
                _children.Add(typeMenu);
                wheelTypeMenu.BindMenuToItem(typeMenu, typeItem);
            }

            // Puts back the committed type, since the loop left the vehicle on the last type.
            lowrider.WheelType = (VehicleWheelType)WheelType.Item1;

            // Wheel color menu
            var colorMenu = new UIMenu("", "WHEEL COLORS");
            colorMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            foreach (var pair in ColorNames.SimpleColors)
            {
                var colorItem = new UIMenuItem(pair.Value);

                if (WheelColor == pair.Key)
                {
                    colorItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                }

                colorItem.Activated += (menu, item) =>
                {
                    var colors = ResprayMenu.GetVehicleExtraColors(lowrider);
                    // Only the wheel color slot changes; the first extra color is read and written
                    // back as it was.
                    ResprayMenu.SetVehicleExtraColors(lowrider, colors.Item1, pair.Key);

                    WheelColor = pair.Key;

                    colorMenu.MenuItems.ForEach(x => x.SetRightBadge(UIMenuItem.BadgeStyle.None));
                    item.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                };

                colorMenu.AddItem(colorItem);
            }

            colorMenu.OnIndexChange += (menu, index) =>
            {
                var colors = ResprayMenu.GetVehicleExtraColors(lowrider);
                // Maps the highlighted item back to its color key by matching its text; with no
                // match FirstOrDefault yields the default pair and its default key, and with
                // duplicate names the first match wins.
                ResprayMenu.SetVehicleExtraColors(lowrider, colors.Item1, ColorNames.SimpleColors.FirstOrDefault(pair => pair.Value == menu.MenuItems[index].Text).Key);
            };

            colorMenu.OnMenuClose += a =>
            {
                var colors = ResprayMenu.GetVehicleExtraColors(lowrider);
                // Undoes any preview by writing back the last committed WheelColor.
                ResprayMenu.SetVehicleExtraColors(lowrider, colors.Item1, WheelColor);
            };

            colorMenu.RefreshIndex();

            _children.Add(colorMenu);

            var wheelColorItem = new UIMenuItem("Wheel Color");
            AddItem(wheelColorItem);
            
            BindMenuToItem(colorMenu, wheelColorItem);

            // Tyre selection menu
            var tyreSelectionMenu = new UIMenu("", "TYRES");
            tyreSelectionMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            var tyreSelectionItem = new UIMenuItem("Tyres", "Only available for Benny's Originals.");

            AddItem(tyreSelectionItem);
            BindMenuToItem(tyreSelectionMenu, tyreSelectionItem);
            _children.Add(tyreSelectionMenu);

            for (var i = 0; i < _tyres.Length; i++)
            {
                var tyreItem = new UIMenuItem(_tyres[i]);
                tyreSelectionMenu.AddItem(tyreItem);

                // Copied so each handler captures its own index rather than the single loop
                // variable shared by every pass.
                var t = i;

                // Starting badge: Stock when the flag is off, White when it is on; for types 8 and
                // 9 the block check below can replace it.
                if (i == 0 && !IsCustomTyre)
                {
                    tyreItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                }
                else if (i == 2 && IsCustomTyre)
                {
                    tyreItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                }


                if (WheelType.Item1 == 8 || WheelType.Item1 == 9)
                {
                    // The block of the committed mod decides the badge: mod 65 is block 2, so
                    // White gets it and badges set on earlier items are cleared.
                    if ((WheelType.Item2 / 31) == i)
                    {
                        tyreSelectionMenu.MenuItems.ForEach(x => x.SetRightBadge(UIMenuItem.BadgeStyle.None));
                        tyreItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                    }
                }

                tyreItem.Activated += (menu, item) =>
                {
                    // Any entry past Stock counts as a custom tyre.
                    IsCustomTyre = (t > 0);
                    Tyre = t;

                    // Reads the type and mod currently on the vehicle, not the committed
                    // WheelType.
                    var selectedWheel = new Tuple<int, int>(Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, lowrider.Handle),
                        Function.Call<int>(Hash.GET_VEHICLE_MOD, lowrider.Handle, (int) VehicleMod.FrontWheels));

                    menu.MenuItems.ForEach(x => x.SetRightBadge(UIMenuItem.BadgeStyle.None));
                    item.SetRightBadge(UIMenuItem.BadgeStyle.Car);

                    // The type 8 and 9 mod lists depend on Tyre, so a rebuild of both is stored in
                    // BennysMotorworks.WheelAction and WheelsDirty is set; the rebuild does not
                    // run inside this handler.
                    BennysMotorworks.WheelAction = () =>
                    {

                        // As in the build loop, the vehicle is switched to each type before its
                        // list is created and returned to the committed type afterwards; items 8
                        // and 9 of wheelTypeMenu are the Originals and Bespoke entries.
                        lowrider.WheelType = (VehicleWheelType) 8;
                        var originalsWheelTypeMenu = CreateWheelTypeMenu(lowrider, 8);
                        _children.Add(originalsWheelTypeMenu);
                        wheelTypeMenu.ReleaseMenuFromItem(wheelTypeMenu.MenuItems[8]);
                        wheelTypeMenu.BindMenuToItem(originalsWheelTypeMenu, wheelTypeMenu.MenuItems[8]);

                        lowrider.WheelType = (VehicleWheelType) 9;
                        var bespokeWheelTypeMenu = CreateWheelTypeMenu(lowrider, 9);
                        _children.Add(bespokeWheelTypeMenu);
                        wheelTypeMenu.ReleaseMenuFromItem(wheelTypeMenu.MenuItems[9]);
                        wheelTypeMenu.BindMenuToItem(bespokeWheelTypeMenu, wheelTypeMenu.MenuItems[9]);

                        lowrider.WheelType = (VehicleWheelType) WheelType.Item1;
                    };
                    BennysMotorworks.WheelsDirty = true;

                    // For other types only Tyre and the flag change here; the close handler then
                    // applies IsCustomTyre to the current mod.
                    if (!(selectedWheel.Item1 == 8 || selectedWheel.Item1 == 9)) return;

                    // Keeps the wheel's place in its block and moves to the chosen tyre's block:
                    // mod 65 with the fifth entry (selection 4) gives 3 + 124 = 127.
                    var subMod = (selectedWheel.Item2 % 31) + 31 * menu.CurrentSelection;
                    WheelType = new Tuple<int, int>(selectedWheel.Item1, subMod);

                    Function.Call(Hash.SET_VEHICLE_MOD, lowrider.Handle, (int)VehicleMod.FrontWheels, subMod, IsCustomTyre);
                };
            }

            tyreSelectionMenu.OnIndexChange += (menu, index) =>
            {
                var selectedWheel = new Tuple<int, int>(Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, lowrider.Handle),
                    Function.Call<int>(Hash.GET_VEHICLE_MOD, lowrider.Handle, (int)VehicleMod.FrontWheels));

                // For types 8 and 9 the highlighted entry picks the block; other types keep their
                // mod and only the custom flag changes, with Stock (index 0) the only entry
                // previewed without it.
                if (selectedWheel.Item1 == 8 || selectedWheel.Item1 == 9)
                {
                    Function.Call(Hash.SET_VEHICLE_MOD, lowrider.Handle, (int)VehicleMod.FrontWheels,
                    (selectedWheel.Item2 % 31) + 31 * index, index > 0);
                    return;
                }
                
                Function.Call(Hash.SET_VEHICLE_MOD,
                    lowrider.Handle, (int)VehicleMod.FrontWheels, selectedWheel.Item2, index > 0);
            };

            tyreSelectionMenu.OnMenuClose += menu =>
            {
                var selectedWheel = new Tuple<int, int>(Function.Call<int>(Hash.GET_VEHICLE_WHEEL_TYPE, lowrider.Handle),
                    Function.Call<int>(Hash.GET_VEHICLE_MOD, lowrider.Handle, (int)VehicleMod.FrontWheels));

                // Puts back the committed tyre. Other types kept their mod during preview, so only
                // the custom flag is restored; types 8 and 9 also get back the committed mod.
                var committedMod = selectedWheel.Item1 == 8 || selectedWheel.Item1 == 9 ? WheelType.Item2 : selectedWheel.Item2;

                Function.Call(Hash.SET_VEHICLE_MOD,
                    lowrider.Handle, (int)VehicleMod.FrontWheels, committedMod, IsCustomTyre);
            };

            tyreSelectionMenu.RefreshIndex();

            // Smoke colors menu
            TyreSmokeColor = GetSmokeColor(lowrider);
            IsSmokeOn = Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, lowrider.Handle, (int)VehicleToggleMod.TyreSmoke);

            var tyreSmokeMenu = new UIMenu("", "TYRE SMOKE");
            tyreSmokeMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));
            _children.Add(tyreSmokeMenu);


            var smokeItemNone = new UIMenuItem("None");
            if (!IsSmokeOn)
                smokeItemNone.SetRightBadge(UIMenuItem.BadgeStyle.Car);

            smokeItemNone.Activated += (menu, item) =>
            {
                IsSmokeOn = false;
                Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle, (int)VehicleToggleMod.TyreSmoke, false);

                tyreSmokeMenu.MenuItems.ForEach(x => x.SetRightBadge(UIMenuItem.BadgeStyle.None));
                item.SetRightBadge(UIMenuItem.BadgeStyle.Car);
            };

            tyreSmokeMenu.AddItem(smokeItemNone);

            _colors = (KnownColor[])Enum.GetValues(typeof(KnownColor));
            // Item 0 is None, so colour item n is _colors[n + 27], the rule the preview handler
            // relies on.
            for (var i = 28; i < _colors.Length - 8; i++)
            {
                var color = _colors[i];
                // Inserts a space before each capital that starts a new word, so AliceBlue is
                // shown as Alice Blue.
                var smokeItem = new UIMenuItem(Regex.Replace(color.ToString(), @"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1"));
                var realColor = Color.FromKnownColor(color);

                // Only RGB is compared, so alpha is ignored and every known color with the same
                // RGB as the vehicle's smoke gets the badge.
                if (TyreSmokeColor.R == realColor.R && TyreSmokeColor.G == realColor.G && TyreSmokeColor.B == realColor.B)
                    smokeItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);

                smokeItem.Activated += (menu, active) =>
                {
                    TyreSmokeColor = realColor;

                    IsSmokeOn = true;
                    // Choosing any color also turns the smoke toggle on, while None turns it off.
                    Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle, (int)VehicleToggleMod.TyreSmoke, true);
                    SetSmokeColor(lowrider, realColor);

                    tyreSmokeMenu.MenuItems.ForEach(x => x.SetRightBadge(UIMenuItem.BadgeStyle.None));
                    active.SetRightBadge(UIMenuItem.BadgeStyle.Car);

                };

                tyreSmokeMenu.AddItem(smokeItem);
            }

            // None previews no colour, so it shows the committed one.
            tyreSmokeMenu.OnIndexChange += (menu, index) =>
                SetSmokeColor(lowrider, index == 0 ? TyreSmokeColor : Color.FromKnownColor(_colors[index + 27]));

            // Preview only changes the color, never the toggle, so writing back TyreSmokeColor is
            // enough to undo it.
            tyreSmokeMenu.OnMenuClose += menu =>
                SetSmokeColor(lowrider, TyreSmokeColor);

            tyreSmokeMenu.RefreshIndex();

            var tyreSmokeItem = new UIMenuItem("Tyre Smoke");
            AddItem(tyreSmokeItem);

            BindMenuToItem(tyreSmokeMenu, tyreSmokeItem);

            // Puts the camera back on the whole car once the top-level wheel menu closes. The
            // handler of an earlier build is taken off first.
            OnMenuClose -= _resetCamera;
            OnMenuClose += _resetCamera = menu =>
            {
                Camera.MainCameraPosition = CameraPosition.Car;
            };

            wheelTypeMenu.RefreshIndex();
            RefreshIndex();

            HasItems = MenuItems.Count > 0;
        }

        /// <summary>
        /// Builds the front-wheel mod list for one wheel type from the vehicle's current mod count
        /// and labels, so the caller must set the vehicle to that type first. For types 8 and 9 it
        /// lists only the 31 mods of the Tyre block, so Tyre 2 gives mods 62 to 92. Highlighting
        /// previews type and mod with the current custom flag, activating commits both to
        /// WheelType, and closing restores the committed type and mod.
        /// </summary>
        public UIMenu CreateWheelTypeMenu(Vehicle lowrider, int wheelType)
        {
            var mainMenu = new UIMenu("", "WHEELS");
            mainMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            var num = Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, lowrider.Handle, (int)VehicleMod.FrontWheels);
            var start = 0;

            if (wheelType == 8 || wheelType == 9)
            {
                start = 31 * Tyre;
                num = 31 * Tyre + 31;
            }

            for (var index = start; index < num; index++)
            {
                // The mod's text label is a key that _GET_LABEL_TEXT turns into display text.
                var wheelName = Function.Call<string>(Hash.GET_MOD_TEXT_LABEL, lowrider.Handle, (int)VehicleMod.FrontWheels, index);
                var name = Function.Call<string>(Hash._GET_LABEL_TEXT, wheelName);

                var mod = new UIMenuItem(name);

                // The badge needs both the type and the mod to match the committed pair.
                if (WheelType.Item1 == wheelType && WheelType.Item2 == index)
                {
                    mod.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                }

                // Copied so each handler keeps its own mod index instead of the shared loop
                // variable.
                var modIndex = index;
                mod.Activated += (menu, selectedItem) =>
                {
                    WheelType = new Tuple<int, int>(wheelType, modIndex);

                    Function.Call(Hash.SET_VEHICLE_WHEEL_TYPE, lowrider.Handle,
                        wheelType);

                    Function.Call(Hash.SET_VEHICLE_MOD,
                        lowrider.Handle, (int) VehicleMod.FrontWheels, modIndex, false);

                    foreach (var menuItem in mainMenu.MenuItems)
                    {
                        menuItem.SetRightBadge(UIMenuItem.BadgeStyle.None);
                    }
                        
                    selectedItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                };

                mainMenu.AddItem(mod);
            }

            mainMenu.OnIndexChange += (sender, index) =>
            {
                Function.Call(Hash.SET_VEHICLE_WHEEL_TYPE, lowrider.Handle,
                    wheelType);

                if (wheelType == 8 || wheelType == 9)
                {
                    // List positions run from 0 to 30, so (index % 31) + 31 * Tyre equals start +
                    // index: position 5 with Tyre 2 previews mod 67.
                    Function.Call(Hash.SET_VEHICLE_MOD,
                   lowrider.Handle, (int)VehicleMod.FrontWheels,
                   (index % 31) + 31 * Tyre, IsCustomTyre);
                    return;
                }
                
                // Other types list from mod 0, so the list position is the mod index.
                Function.Call(Hash.SET_VEHICLE_MOD,
                    lowrider.Handle, (int)VehicleMod.FrontWheels, index, IsCustomTyre);
            };

            mainMenu.OnMenuClose += (sender) =>
            {
                // Restores both the committed type and mod, since a preview may have changed the
                // type as well as the mod.
                Function.Call(Hash.SET_VEHICLE_WHEEL_TYPE, lowrider.Handle,
                   WheelType.Item1);

                Function.Call(Hash.SET_VEHICLE_MOD,
                    lowrider.Handle, (int)VehicleMod.FrontWheels, 
                    WheelType.Item2, IsCustomTyre);
            };

            mainMenu.RefreshIndex();

            return mainMenu;
        }

        /// <summary>
        /// Reads the first mod color through output arguments and returns (paint type, color); the
        /// third output is read but not returned.
        /// </summary>
        public static Tuple<int, int> GetVehiclePrimaryColor(Vehicle veh)
        {
            var paintType = new OutputArgument();
            var color = new OutputArgument();
            var other = new OutputArgument();


            Function.Call(Hash.GET_VEHICLE_MOD_COLOR_1, veh.Handle, paintType, color, other);
            return new Tuple<int, int>(paintType.GetResult<int>(), color.GetResult<int>());
        }

        public static Tuple<int, int> GetVehicleSecondaryColor(Vehicle veh)
        {
            var paintType = new OutputArgument();
            var color = new OutputArgument();
            var other = new OutputArgument();
            // Same as GetVehiclePrimaryColor, for the second mod color.
            Function.Call(Hash.GET_VEHICLE_MOD_COLOR_2, veh.Handle, paintType, color, other);
            return new Tuple<int, int>(paintType.GetResult<int>(), color.GetResult<int>());
        }

        public static void SetSmokeColor(Vehicle veh, Color color)
        {
            // Only R, G and B are passed, so the alpha of color has no effect.
            Function.Call(Hash.SET_VEHICLE_TYRE_SMOKE_COLOR, veh.Handle, (int)color.R, (int)color.G, (int)color.B);
        }

        public static Color GetSmokeColor(Vehicle veh)
        {
            var red = new OutputArgument();
            var green = new OutputArgument();
            var blue = new OutputArgument();
            Function.Call(Hash.GET_VEHICLE_TYRE_SMOKE_COLOR, veh.Handle, red, green, blue);
            // FromArgb with three values gives an opaque color with alpha 255.
            return Color.FromArgb(red.GetResult<int>(), green.GetResult<int>(), blue.GetResult<int>());
        }

        public void Process()
        {
            // This menu is handled before the submenus in _children, each of which gets the same
            // control, mouse and draw pass.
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
