/*
 * Builds the plate submenu for one vehicle. It holds list menus for plate-related mods when
 * MainMenu can create them, plus a plate colour menu whose items map one-to-one to plate text
 * indices. A menu-change handler moves the camera and opens the parts listed for the entered mod,
 * then undoes that when the submenu closes. The plate colour menu previews on highlight, commits
 * on activation and restores the committed index on close. Process must be called every frame to
 * drive this menu and its children.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GTA;
using GTA.Math;
using GTA.Native;
using NativeUI;

namespace BennysMotorworks
{

	public class PlateMenu : UIMenu, IModMenu
	{
		/// <summary>
		/// The array position is the plate text index passed to the game, so the order of entries
		/// matters.
		/// </summary>
		string[] _plateNames = new string[] {
			"Blue on White 1",
			"Yellow on Black",
			"Yellow on Blue",
			"Blue on White 2",
			"Blue on White 3",
			"North Yankton",
		};

		/// <summary>
		/// Committed plate index, read from the vehicle and restored when the colour menu closes.
		/// </summary>
		int _plateIndex;
		private List<UIMenu> _children;
		/// <summary>
		/// Kept so that the next BuildMenuFor can detach it before attaching a new one.
		/// </summary>
		private MenuChangeEvent _moveCamera;

		public PlateMenu() : base("", "PLATE NUMBER")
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
			Clear();
			_children.Clear();
			// plate color / index
			_plateIndex = Function.Call<int>(Hash.GET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, lowrider.Handle);

			// The handler of an earlier build is taken off, so only this vehicle's stays attached.
			OnMenuChange -= _moveCamera;
			OnMenuChange += _moveCamera = delegate (UIMenu oldMenu, UIMenu newMenu, bool forward)
			{
				// Plate colour is not in the mod list, so it gets its own camera position and
				// skips the lookup below.
				if ((newMenu.Subtitle as UIText).Caption == "PLATE COLOR")
				{
					Camera.MainCameraPosition = CameraPosition.BackPlate;
					return;
				}

				// Finds the mod whose uppercased name equals the submenu's subtitle; if nothing
				// matches, FirstOrDefault yields the default pair and the handler stops.
				KeyValuePair<int, ModPreviewInfo> thisMod = MainMenu.ModNames.FirstOrDefault(pair => pair.Value.Name.ToUpper() == (newMenu.Subtitle as UIText).Caption);

				if (thisMod.Equals(default(KeyValuePair<int, ModPreviewInfo>)))
					return;

				foreach (var item in thisMod.Value.OpenParts)
				{
					lowrider.OpenDoor(item, false, false);
				}

				Camera.MainCameraPosition = thisMod.Value.CameraPosition;

				// Closes the parts opened above and resets the camera when this submenu closes, once.
				MenuCloseEvent closeParts = null;
				newMenu.OnMenuClose += closeParts = delegate (UIMenu menu)
				{
					newMenu.OnMenuClose -= closeParts;
					KeyValuePair<int, ModPreviewInfo> closedMod = MainMenu.ModNames.FirstOrDefault(pair => pair.Value.Name.ToUpper() == (newMenu.Subtitle as UIText).Caption);

					if (closedMod.Equals(default(KeyValuePair<int, ModPreviewInfo>)))
						return;

					foreach (var item in closedMod.Value.OpenParts)
					{
						lowrider.CloseDoor(item, false);
					}

					Camera.MainCameraPosition = CameraPosition.Car;
				};

			};

			int[] plateMods = { (int)VehicleMod.PlateHolder, (int)VehicleMod.VanityPlates };
			foreach (var item in plateMods)
			{
				// A button and child are added only when a menu is returned for this mod.
				UIMenu mod = MainMenu.TryCreateModListMenu(lowrider, item);
				if (mod != null)
				{
					var button = new UIMenuItem(MainMenu.ModNames[item].Name);
					AddItem(button);
					BindMenuToItem(mod, button);
					_children.Add(mod);
				}
			}

			var plateColorItem = new UIMenuItem("Plate Color");
			var plateColorMenu = new UIMenu("", "PLATE COLOR");
			plateColorMenu.SetBannerType(new Sprite("shopui_title_supermod", "shopui_title_supermod", new Point(), new Size()));
			for (int i = 0; i < _plateNames.Length; i++)
			{
				var item = new UIMenuItem(_plateNames[i]);
				if (_plateIndex == i)
					item.SetRightBadge(UIMenuItem.BadgeStyle.Car);
				var x = i;
				item.Activated += delegate (UIMenu _, UIMenuItem selectedItem) {
					_plateIndex = x;
					plateColorMenu.MenuItems.ForEach(y => y.SetRightBadge(UIMenuItem.BadgeStyle.None));
					selectedItem.SetRightBadge(UIMenuItem.BadgeStyle.Car);
					Function.Call(Hash.SET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, lowrider.Handle, x);
				};
				plateColorMenu.AddItem(item);
			}
			// The item index equals the plate index because items are added from 0 in array order,
			// so highlighting previews that plate directly.
			plateColorMenu.OnIndexChange += delegate (UIMenu menu, int newindex)
			{
				Function.Call(Hash.SET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, lowrider.Handle, newindex);
			};
			plateColorMenu.OnMenuClose += delegate (UIMenu _)
			{
				Function.Call(Hash.SET_VEHICLE_NUMBER_PLATE_TEXT_INDEX, lowrider.Handle, _plateIndex);
				// Also moves the camera back from the BackPlate position set when this menu was
				// entered.
				Camera.MainCameraPosition = CameraPosition.Car;
			};
			plateColorMenu.RefreshIndex();
			_children.Add(plateColorMenu);
			AddItem(plateColorItem);
			BindMenuToItem(plateColorMenu, plateColorItem);

			RefreshIndex();

			// Lets the caller tell whether this menu has anything to show.
			HasItems = MenuItems.Count > 0;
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
	}
}
