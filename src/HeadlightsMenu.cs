/*
 * Builds a lights submenu for one vehicle with three child menus: headlights (stock or xenon),
 * neon layout and neon colour. BuildMenuFor reads the vehicle's current state and puts a car badge
 * on the matching item in each child. In each child, highlighting an item previews it on the
 * vehicle, activating an item commits it to a field, and closing the child reapplies the committed
 * value. The committed values are kept in XenonLightsOn, CurrentNeonLayout and NeonColor. Process
 * must be called every frame to handle input and draw this menu and every child.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using GTA;
using GTA.Math;
using GTA.Native;
using NativeUI;

namespace BennysMotorworks
{

	public class HeadlightsMenu : UIMenu, IModMenu
	{
		/// <summary>
		/// Bit flags, one per neon index, so that bit i maps to neon i in SetNeonLayout and
		/// GetNeonLayout; for example, Left and Right combine to 3.
		/// </summary>
		public enum NeonLayout
		{
			None = -1,
			Left = 1 << 0,
			Right = 1 << 1,
			Front = 1 << 2,
			Back = 1 << 3,
		}

		/// <summary>
		/// Neon Layout indices:
		/// 0 - Left
		/// 1 - Right
		/// 2 - Front
		/// 3 - Back
		/// </summary>
		private Dictionary<string, int> _possibleLayouts = new Dictionary<string, int> {
			{ "None", 0 },
			{ "Front", (int) NeonLayout.Front },
			{ "Back", (int) NeonLayout.Back },
			{ "Sides", (int) NeonLayout.Left | (int) NeonLayout.Right },
			{ "Front and Back", (int) NeonLayout.Front | (int) NeonLayout.Back },
			{ "Front and Sides", (int) NeonLayout.Front | (int) NeonLayout.Left | (int) NeonLayout.Right },
			{ "Back and Sides", (int) NeonLayout.Back | (int) NeonLayout.Left | (int) NeonLayout.Right },
			{ "Front, Back and Sides", (int) NeonLayout.Front | (int) NeonLayout.Back | (int) NeonLayout.Left | (int) NeonLayout.Right }
		};

		/// <summary>
		/// Child menus of the current build; Process drives each one, so a child not added here is
		/// neither drawn nor given input.
		/// </summary>
		private List<UIMenu> _children;
		/// <summary>
		/// Read from the vehicle when the menu is built, set when an item is activated, and
		/// reapplied on close so that scrolling previews do not stick.
		/// </summary>
		public bool XenonLightsOn = false;

		public HeadlightsMenu() : base("", "LIGHTS")
		{
			SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

			_children = new List<UIMenu>();
		}

		public void OnOpen()
		{
		}

		public bool HasItems
		{
			get;
			set;
		}

		public void BuildMenuFor(Vehicle lowrider)
		{
			// Clearing both lists first keeps a rebuild for another vehicle from stacking new
			// items onto the old ones.
			Clear();
			_children.Clear();

			// Headlight color (xenon lights)
			#region Headlights Color/Xenon lights
			{
				var headlightsMenu = new UIMenu("", "HEADLIGHTS");
				headlightsMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));
				_children.Add(headlightsMenu);

				var stockItem = new UIMenuItem("Stock Lights");
				var xenonItem = new UIMenuItem("Xenon Lights");

				stockItem.SetRightBadge(UIMenuItem.BadgeStyle.None);
				xenonItem.SetRightBadge(UIMenuItem.BadgeStyle.None);

				XenonLightsOn = Function.Call<bool>(Hash.IS_TOGGLE_MOD_ON, lowrider.Handle, 22);
				if (XenonLightsOn)
				{
					xenonItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
				}
				else
				{
					stockItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
				}

				stockItem.Activated += delegate (UIMenu menu, UIMenuItem item) {
					// Items are addressed by position, so this relies on stock being added first
					// and xenon second.
					headlightsMenu.MenuItems[1].SetRightBadge(UIMenuItem.BadgeStyle.None);
					headlightsMenu.MenuItems[0].SetRightBadge(UIMenuItem.BadgeStyle.Car);
					Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle, 22, false);
					XenonLightsOn = false;
				};
				xenonItem.Activated += delegate (UIMenu menu, UIMenuItem item) {
					headlightsMenu.MenuItems[1].SetRightBadge(UIMenuItem.BadgeStyle.Car);
					headlightsMenu.MenuItems[0].SetRightBadge(UIMenuItem.BadgeStyle.None);
					Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle, 22, true);
					XenonLightsOn = true;
				};

				// Highlighting an item previews it: index 1 is the xenon item, and any other index
				// shows stock lights.
				headlightsMenu.OnIndexChange += delegate (UIMenu sender, int index) {
					Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle, 22, index == 1);
				};

				// Undoes any preview by reapplying the last activated choice.
				headlightsMenu.OnMenuClose += delegate (UIMenu _) {
					Function.Call(Hash.TOGGLE_VEHICLE_MOD, lowrider.Handle, 22, XenonLightsOn);
				};

				headlightsMenu.AddItem(stockItem);
				headlightsMenu.AddItem(xenonItem);
				headlightsMenu.RefreshIndex();

				var headlightsItem = new UIMenuItem("Headlights");
				AddItem(headlightsItem);
				BindMenuToItem(headlightsMenu, headlightsItem);

			}
			#endregion
			// Neon layout (position)
			#region NeonLayout
			{
				// Read before the items are built so the item whose value equals it can get the
				// badge; with no neons enabled the result is 0, which matches the "None" entry.
				CurrentNeonLayout = GetNeonLayout(lowrider);

				var neonPosmenu = new UIMenu("", "NEON LAYOUT");
				neonPosmenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));

				foreach (var layout in _possibleLayouts)
				{
					var layoutItem = new UIMenuItem(layout.Key);
					if (layout.Value == (int) CurrentNeonLayout)
						layoutItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);

					// Add handlers
					layoutItem.Activated += delegate (UIMenu menu, UIMenuItem item)
					{
						CurrentNeonLayout = (NeonLayout)layout.Value;
						SetNeonLayout(lowrider, (NeonLayout)layout.Value);
						neonPosmenu.MenuItems.ForEach(x => x.SetRightBadge(UIMenuItem.BadgeStyle.None));
						item.SetRightBadge(UIMenuItem.BadgeStyle.Car);
					};

					neonPosmenu.AddItem(layoutItem);
				}

				neonPosmenu.OnIndexChange += delegate (UIMenu menu, int index)
				{
					// Maps the highlighted item back to its bitmask by matching the item's text to
					// a dictionary key, then previews that layout.
					SetNeonLayout(lowrider, (NeonLayout)_possibleLayouts.FirstOrDefault(pair => pair.Key == menu.MenuItems[index].Text).Value);
				};
				neonPosmenu.OnMenuClose += delegate (UIMenu _)
				{
					SetNeonLayout(lowrider, CurrentNeonLayout);
				};
				_children.Add(neonPosmenu);
				neonPosmenu.RefreshIndex();

				var neonLayoutItem = new UIMenuItem("Neon Layout");
				AddItem(neonLayoutItem);
				BindMenuToItem(neonPosmenu, neonLayoutItem);
			}
			#endregion
			// Neon color
			#region NeonColor
			{
				NeonColor = GetNeonColor(lowrider);
				var neonColorMenu = new UIMenu("", "NEON COLOR");
				neonColorMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));
				_children.Add(neonColorMenu);
				_colors = (KnownColor[])Enum.GetValues(typeof(KnownColor));
				// Menu item k corresponds to _colors[k + 28], and the index-change handler below
				// relies on that offset.
				for (int i = 28; i < _colors.Length - 8; i++)
				{
					string name = _colors[i].ToString();
					// Splits the enum name at its inner capitals for display, so "DarkSlateGray"
					// becomes "Dark Slate Gray".
					var colorItem = new UIMenuItem(Regex.Replace(name,
						@"(\B[A-Z]+?(?=[A-Z][^A-Z])|\B[A-Z]+?(?=[^A-Z]))", " $1"));

					// Compares red, green and blue only, since Color equality also compares names
					// and the colour read back from the vehicle has none.
					var knownColor = Color.FromKnownColor(_colors[i]);
					if (knownColor.R == NeonColor.R && knownColor.G == NeonColor.G && knownColor.B == NeonColor.B)
						colorItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
					// Copies the loop counter so each handler keeps its own index instead of
					// sharing the last value of i.
					int x = i;
					colorItem.Activated += delegate (UIMenu menu, UIMenuItem item) {
						Color carColor = Color.FromKnownColor(_colors[x]);
							NeonColor = carColor;
							SetNeonColor(lowrider, carColor);

							neonColorMenu.MenuItems.ForEach(y => y.SetRightBadge(UIMenuItem.BadgeStyle.None));
							item.SetRightBadge(UIMenuItem.BadgeStyle.Car);
					};
					neonColorMenu.AddItem(colorItem);
				}
				neonColorMenu.OnIndexChange += delegate (UIMenu menu, int index) {
					// Adds back the offset of 28 used when the items were built; for example, menu
					// index 0 previews _colors[28].
					SetNeonColor(lowrider, Color.FromKnownColor(_colors[index + 28]));
				};
				neonColorMenu.OnMenuClose += delegate (UIMenu menu) {
					SetNeonColor(lowrider, NeonColor);
				};
				neonColorMenu.RefreshIndex();
				var neonColorItem = new UIMenuItem("Neon Color");
				AddItem(neonColorItem);
				BindMenuToItem(neonColorMenu, neonColorItem);
			}
			#endregion

			RefreshIndex();

			// Lets the caller tell whether this menu has anything to show.
			HasItems = MenuItems.Count > 0;
		}

		public void SetNeonLayout(Vehicle veh, NeonLayout layout)
		{
			// Enables neon i exactly when bit i of the layout is set; for example, Front and Back
			// (4 | 8 = 12) enables indices 2 and 3 and disables 0 and 1.
			for (int i = 0; i < 4; i++)
			{
				Function.Call(Hash.SET_VEHICLE_NEON_ENABLED, veh.Handle, i, ((int)layout & (1 << i)) > 0);
			}
		}

		public NeonLayout GetNeonLayout(Vehicle veh)
		{
			// Rebuilds the bitmask by setting bit i for each neon index the vehicle reports as
			// enabled, so the result can be compared with the values in the layout dictionary.
			int layout = 0;
			bool none = true;
			for (int i = 0; i < 4; i++)
			{
				if (Function.Call<bool>(Hash.GET_VEHICLE_NEON_ENABLED, veh.Handle, i))
				{
					layout |= 1 << i;
					none = false;
				}
			}
			if (none)
				layout = 0;

			return (NeonLayout) layout;
		}

		public void SetNeonColor(Vehicle veh, Color color)
		{
			// Only red, green and blue are passed, so the colour's alpha has no effect.
			Function.Call(Hash.SET_VEHICLE_NEON_COLOUR, veh.Handle, (int) color.R, (int) color.G, (int) color.B);
		}

		public Color GetNeonColor(Vehicle veh)
		{
			var r = new OutputArgument();
			var g = new OutputArgument();
			var b = new OutputArgument();
			Function.Call(Hash.GET_VEHICLE_NEON_COLOUR, veh.Handle, r, g, b);
			// The colour built here has no name, which is why the item matching compares channels
			// rather than using equality.
			return Color.FromArgb(r.GetResult<int>(), g.GetResult<int>(), b.GetResult<int>());
		}

		public void Process()
		{
			// Runs input handling and drawing for this menu first, then for each child in list
			// order, on every call.
			ProcessControl(Keys.None);
			ProcessMouse();
			Draw();
			foreach (UIMenu item in _children)
			{
				item.ProcessControl(Keys.None);
				item.ProcessMouse();
				item.Draw();
			}
		}

		/// <summary>
		/// Committed neon layout; the layout child's close handler reapplies it to undo previews.
		/// </summary>
		public NeonLayout CurrentNeonLayout;
		/// <summary>
		/// Committed neon colour, restored when the colour child closes.
		/// </summary>
		public Color NeonColor;
		/// <summary>
		/// Filled in BuildMenuFor and read by the colour handlers, including the index-change
		/// preview.
		/// </summary>
		private KnownColor[] _colors;
	}
}
