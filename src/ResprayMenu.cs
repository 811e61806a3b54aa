/*
 * Builds a paint shop menu for one vehicle that previews, commits and restores its primary and
 * secondary colours through game natives. BuildMenuFor reads the vehicle's current colours, then
 * creates a tree of menus: the root offers Primary and Secondary, each opens a list of six paint
 * types, and each paint type opens a list of colours. Scrolling a colour list paints the vehicle
 * at once, activating an entry stores it in a shared tuple, and closing the list writes the stored
 * tuple back. Process must be called repeatedly so the root and every submenu get input and
 * drawing.
 */
namespace BennysMotorworks
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    using GTA;
    using GTA.Native;

    using NativeUI;

    public class ResprayMenu : UIMenu, IModMenu
    {
        /// <summary>
        /// Paint type and colour index of the committed primary colour, read from the vehicle at
        /// build time and replaced on activation; used for the badge and restored when a primary
        /// colour list closes.
        /// </summary>
        private Tuple<int, int> _primaryColorTuple;

        /// <summary>
        /// Same pair for the secondary colour, used the same way by the secondary colour lists.
        /// </summary>
        private Tuple<int, int> _secondaryColorTuple;

        /// <summary>
        /// Enum colours read at build time; they are written back only when a stored paint type
        /// equals 6.
        /// </summary>
        private Tuple<int, int> _backupColorTuple;

        /// <summary>
        /// Every submenu created by the build, so Process can drive them; for each side the six
        /// colour lists come before their paint type menu.
        /// </summary>
        private List<UIMenu> _children;

        /// <summary>
        /// Always true after BuildMenuFor, which adds two items after clearing.
        /// </summary>
        public bool HasItems { get; set; }

        public ResprayMenu()
            : base(string.Empty, "COLOR")
        {
            this.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));
            this._children = new List<UIMenu>();
        }

        public void OnOpen()
        {
        }

        public void BuildMenuFor(Vehicle lowrider)
        {
            // Both lists are cleared so a rebuild for another vehicle does not append a second
            // tree.
            this.Clear();
            this._children.Clear();
            // The tuples must be read before the submenus are created, because CreateColorMenu
            // uses them to badge the current colour.
            this._primaryColorTuple = GetVehiclePrimaryColor(lowrider);
            this._secondaryColorTuple = GetVehicleSecondaryColor(lowrider);
            this._backupColorTuple = new Tuple<int, int>((int)lowrider.PrimaryColor, (int)lowrider.SecondaryColor);

            UIMenuItem primaryItem = new UIMenuItem("Primary Color");
            this.AddItem(primaryItem);
            var primaryMenu = this.CreateColorSelectionMenu(lowrider, true);
            this._children.Add(primaryMenu);
            this.BindMenuToItem(primaryMenu, primaryItem);

            UIMenuItem secondaryItem = new UIMenuItem("Secondary Color");
            this.AddItem(secondaryItem);
            var secondaryMenu = this.CreateColorSelectionMenu(lowrider, false);
            this._children.Add(secondaryMenu);
            this.BindMenuToItem(secondaryMenu, secondaryItem);

            this.RefreshIndex();

            this.HasItems = MenuItems.Count > 0;
        }

        /// <summary>
        /// Paint type menu for one side; the position in colorTypes is the paint type index passed
        /// to CreateColorMenu, so Classic is 0 and Chrome is 5.
        /// </summary>
        public UIMenu CreateColorSelectionMenu(Vehicle lowrider, bool primary)
        {
            UIMenu mainMenu = new UIMenu(string.Empty, primary ? "PRIMARY COLOR" : "SECONDARY COLOR");
            mainMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            string[] colorTypes = new[] { "Classic", "Metallic", "Pearl", "Matte", "Metal", "Chrome" };
            for (var colorType = 0; colorType < 6; colorType++)
            {
                UIMenuItem colorItem = new UIMenuItem(colorTypes[colorType]);
                mainMenu.AddItem(colorItem);
                var colorMenu = this.CreateColorMenu(lowrider, colorType, primary);
                this._children.Add(colorMenu);
                mainMenu.BindMenuToItem(colorMenu, colorItem);
            }

            mainMenu.RefreshIndex();
            return mainMenu;
        }

        public UIMenu CreateColorMenu(Vehicle lowrider, int colorType, bool primary)
        {
            UIMenu mainMenu = new UIMenu(string.Empty, primary ? "PRIMARY COLOR" : "SECONDARY COLOR");
            mainMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

            // The game reports how many colours exist for this paint type; ColorMap[colorType]
            // needs a name for each index below that count or the lookup throws.
            var colorCount = Function.Call<int>(Hash.GET_NUM_MOD_COLORS, colorType, true);

            for (int color = 0; color < colorCount; color++)
            {
                // Removes the prefixes from the shown name, so an entry named "Metallic Red" is
                // listed as "Red".
                var colorItem = new UIMenuItem(Regex.Replace(Regex.Replace(ColorNames.ColorMap[colorType][color], "Metallic ", ""), "Matte ", ""));

                if (primary)
                {
                    // The entry matching the colour read at build time starts with the car badge.
                    if (this._primaryColorTuple != null && this._primaryColorTuple.Item1 == colorType && this._primaryColorTuple.Item2 == color)
                    {
                        colorItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                    }
                }
                else
                {
                    if (this._secondaryColorTuple != null && this._secondaryColorTuple.Item1 == colorType && this._secondaryColorTuple.Item2 == color)
                    {
                        colorItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                    }
                }

                // A for loop has one variable shared by all iterations, so without this copy every
                // handler would see colorCount once the loop ends.
                int selectedColor = color;
                colorItem.Activated += (_, selectedItem) =>
                {
                    if (primary)
                    {
                        this._primaryColorTuple = new Tuple<int, int>(colorType, selectedColor);
                        switch (colorType)
                        {
                            // For pearl, the chosen index becomes the pearl extra colour while the
                            // wheel colour read back as Item2 is kept.
                            case 2:
                                var pearlExtraColors = GetVehicleExtraColors(lowrider);
                                SetVehicleExtraColors(lowrider, selectedColor, pearlExtraColors.Item2);
                                break;
                            case 1:
                            case 4:
                            case 5:
                                var otherExtraColors = GetVehicleExtraColors(lowrider);
                                SetVehicleExtraColors(lowrider, selectedColor, otherExtraColors.Item2);
                                Function.Call(Hash.SET_VEHICLE_MOD_COLOR_1, lowrider.Handle, colorType, selectedColor);
                                break;
                            // Classic and matte set the pearl extra colour to 0, still keeping the
                            // wheel colour.
                            case 0:
                            case 3:
                                var tempColorExtraColors = GetVehicleExtraColors(lowrider);
                                SetVehicleExtraColors(lowrider, 0, tempColorExtraColors.Item2);
                                Function.Call(Hash.SET_VEHICLE_MOD_COLOR_1, lowrider.Handle, colorType, selectedColor);
                                break;
                        }

                        // Clears every badge first so only the activated entry carries it.
                        foreach (var menuItem in mainMenu.MenuItems)
                        {
                            menuItem.SetRightBadge(UIMenuItem.BadgeStyle.None);
                        }
                        selectedItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                    }
                    else
                    {
                        this._secondaryColorTuple = new Tuple<int, int>(colorType, selectedColor);
                        Function.Call(Hash.SET_VEHICLE_MOD_COLOR_2, lowrider.Handle, colorType, selectedColor);
                        foreach (var menuItem in mainMenu.MenuItems)
                        {
                            menuItem.SetRightBadge(UIMenuItem.BadgeStyle.None);
                        }
                        selectedItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
                    }
                };
                mainMenu.AddItem(colorItem);
            }

            // Highlighting an entry paints the vehicle for preview; the index is the colour index
            // because items were added in order from 0.
            mainMenu.OnIndexChange += (sender, index) =>
            {
                Function.Call(primary ? Hash.SET_VEHICLE_MOD_COLOR_1 : Hash.SET_VEHICLE_MOD_COLOR_2, lowrider.Handle, colorType, index);
            };

            // Closing writes back the committed pair, undoing unactivated previews: with (1, 5)
            // stored, scrolling to entry 12 and leaving calls SET_VEHICLE_MOD_COLOR_1 with paint
            // type 1 and colour 5.
            mainMenu.OnMenuClose += (_) =>
            {
                if (primary && this._primaryColorTuple != null && this._primaryColorTuple.Item1 != 6)
                {
                    Function.Call(Hash.SET_VEHICLE_MOD_COLOR_1, lowrider.Handle, this._primaryColorTuple.Item1, this._primaryColorTuple.Item2);
                }
                else if(primary && this._primaryColorTuple != null && this._primaryColorTuple.Item1 == 6)
                {
                    lowrider.PrimaryColor = (VehicleColor)_backupColorTuple.Item1;
                }
                else if (!primary && this._secondaryColorTuple != null && this._secondaryColorTuple.Item1 != 6)
                {
                    Function.Call(Hash.SET_VEHICLE_MOD_COLOR_2, lowrider.Handle, this._secondaryColorTuple.Item1, this._secondaryColorTuple.Item2);
                }
                else if (!primary && this._secondaryColorTuple != null && this._secondaryColorTuple.Item1 == 6)
                {
                    lowrider.SecondaryColor = (VehicleColor)_backupColorTuple.Item2;
                }
            };

            mainMenu.RefreshIndex();

            return mainMenu;
        }

        /// <summary>
        /// Returns (paint type, colour) of colour slot 1; the third output is read by the native
        /// but discarded.
        /// </summary>
        public static Tuple<int, int> GetVehiclePrimaryColor(Vehicle veh)
        {
            OutputArgument paintType = new OutputArgument();
            OutputArgument color = new OutputArgument();
            OutputArgument pearlColor = new OutputArgument();

            Function.Call(Hash.GET_VEHICLE_MOD_COLOR_1, veh.Handle, paintType, color, pearlColor);

            return new Tuple<int, int>(paintType.GetResult<int>(), color.GetResult<int>());
        }

        /// <summary>
        /// Same as above for colour slot 2.
        /// </summary>
        public static Tuple<int, int> GetVehicleSecondaryColor(Vehicle veh)
        {
            OutputArgument paintType = new OutputArgument();
            OutputArgument color = new OutputArgument();
            OutputArgument pearlColor = new OutputArgument();

            Function.Call(Hash.GET_VEHICLE_MOD_COLOR_2, veh.Handle, paintType, color, pearlColor);

            return new Tuple<int, int>(paintType.GetResult<int>(), color.GetResult<int>());
        }

        /// <summary>
        /// Returns (pearl, wheel), letting the activation handler change one while writing the
        /// other back unchanged.
        /// </summary>
        public static Tuple<int, int> GetVehicleExtraColors(Vehicle veh)
        {
            OutputArgument colorPearl = new OutputArgument();
            OutputArgument colorWheel = new OutputArgument();

            Function.Call(Hash.GET_VEHICLE_EXTRA_COLOURS, veh.Handle, colorPearl, colorWheel);

            return new Tuple<int, int>(colorPearl.GetResult<int>(), colorWheel.GetResult<int>());
        }

        public static void SetVehicleExtraColors(Vehicle veh, int pearl, int wheel)
        {
            Function.Call(Hash.SET_VEHICLE_EXTRA_COLOURS, veh.Handle, pearl, wheel);
        }

        /// <summary>
        /// Feeds input to and draws the root, then each child in _children order, on every call.
        /// </summary>
        public void Process()
        {
            this.ProcessControl(Keys.None);
            this.ProcessMouse();

            this.Draw();

            foreach (var child in this._children)
            {
                child.ProcessControl(Keys.None);
                child.ProcessMouse();
                child.Draw();
            }
        }
    }
}
