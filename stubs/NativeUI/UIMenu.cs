// Small working replacement for the NativeUI menu library, written from its callers in src/. Menus take the
// game's frontend controls; Draw stands in for the renderer and writes the menu shown as text to standard output.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GTA;
using Control = GTA.Control;

namespace NativeUI
{
    public class UIMenu
    {
        public delegate void IndexChangedEvent(UIMenu sender, int newIndex);

        public delegate void MenuCloseEvent(UIMenu sender);

        public delegate void MenuChangeEvent(UIMenu oldMenu, UIMenu newMenu, bool forward);

        /// <summary>How many items the game's menu shows at a time.</summary>
        private const int ItemsInView = 10;

        private readonly Dictionary<UIMenuItem, UIMenu> _boundMenus = new Dictionary<UIMenuItem, UIMenu>();
        private bool _visible;
        private int _shownInFrame = -1;
        private string _drawn;

        public UIMenu(string title, string subtitle)
        {
            Subtitle = new UIText { Caption = subtitle };
            MenuItems = new List<UIMenuItem>();
        }

        public event IndexChangedEvent OnIndexChange;

        public event MenuCloseEvent OnMenuClose;

        public event MenuChangeEvent OnMenuChange;

        public UIText Subtitle { get; private set; }

        public List<UIMenuItem> MenuItems { get; private set; }

        public int CurrentSelection { get; private set; }

        public UIMenu ParentMenu { get; private set; }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (value && !_visible)
                    _shownInFrame = Game.FrameCount;
                _visible = value;
            }
        }

        public void AddItem(UIMenuItem item)
        {
            MenuItems.Add(item);
        }

        public void Clear()
        {
            MenuItems.Clear();
            _boundMenus.Clear();
        }

        public void RefreshIndex()
        {
            CurrentSelection = 0;
        }

        public void BindMenuToItem(UIMenu menuToBind, UIMenuItem itemToBindTo)
        {
            _boundMenus[itemToBindTo] = menuToBind;
            menuToBind.ParentMenu = this;
        }

        public void ReleaseMenuFromItem(UIMenuItem releaseFrom)
        {
            _boundMenus.Remove(releaseFrom);
        }

        /// <summary>The banner is a texture, which the text renderer does not draw.</summary>
        public void SetBannerType(Sprite spriteBanner)
        {
        }

        /// <summary>There is no mouse here.</summary>
        public void ProcessMouse()
        {
        }

        /// <summary>
        /// Takes this frame's controls while the menu is shown; keys come through the controls, so the key is not
        /// read. A menu shown in this frame waits for the next one, so that one press makes one step.
        /// </summary>
        public void ProcessControl(Keys key = Keys.None)
        {
            if (!Visible || _shownInFrame == Game.FrameCount)
                return;
            int count = MenuItems.Count;
            if (count > 0 && Game.IsControlJustPressed(0, Control.FrontendUp))
                MoveSelection(count - 1);
            else if (count > 0 && Game.IsControlJustPressed(0, Control.FrontendDown))
                MoveSelection(1);
            else if (count > 0 && Game.IsControlJustPressed(0, Control.FrontendAccept))
                SelectItem(MenuItems[CurrentSelection]);
            else if (Game.IsControlJustPressed(0, Control.FrontendCancel))
                GoBack();
        }

        private void MoveSelection(int step)
        {
            CurrentSelection = (CurrentSelection + step) % MenuItems.Count;
            if (OnIndexChange != null)
                OnIndexChange(this, CurrentSelection);
        }

        private void SelectItem(UIMenuItem item)
        {
            item.Activate(this);
            UIMenu boundMenu;
            if (!_boundMenus.TryGetValue(item, out boundMenu))
                return;
            Visible = false;
            boundMenu.Visible = true;
            if (OnMenuChange != null)
                OnMenuChange(this, boundMenu, true);
        }

        private void GoBack()
        {
            Visible = false;
            if (OnMenuClose != null)
                OnMenuClose(this);
            if (ParentMenu == null)
                return;
            ParentMenu.Visible = true;
            if (ParentMenu.OnMenuChange != null)
                ParentMenu.OnMenuChange(this, ParentMenu, false);
        }

        /// <summary>Writes the menu when what it shows has changed: its subtitle and the items in view.</summary>
        public void Draw()
        {
            if (!Visible)
            {
                _drawn = null;
                return;
            }
            var text = new StringBuilder();
            text.AppendFormat("== {0} ({1}/{2}) ==\n", Subtitle.Caption, CurrentSelection + 1, MenuItems.Count);
            int first = Math.Max(0, CurrentSelection - ItemsInView + 1);
            for (int i = first; i < Math.Min(MenuItems.Count, first + ItemsInView); i++)
            {
                UIMenuItem item = MenuItems[i];
                text.Append(i == CurrentSelection ? " > " : "   ").Append(item.Text);
                text.Append(item.RightBadge == UIMenuItem.BadgeStyle.Car ? "  [car]\n" : "\n");
                if (i == CurrentSelection && item.Description != null)
                    text.Append("     ").Append(item.Description).Append('\n');
            }
            if (text.ToString() == _drawn)
                return;
            _drawn = text.ToString();
            Console.Write(_drawn);
        }
    }

    public class UIMenuItem
    {
        public delegate void ItemActivatedEvent(UIMenu sender, UIMenuItem selectedItem);

        public enum BadgeStyle
        {
            None,
            Car
        }

        public UIMenuItem(string text) : this(text, null)
        {
        }

        public UIMenuItem(string text, string description)
        {
            Text = text;
            Description = description;
        }

        public event ItemActivatedEvent Activated;

        public string Text { get; private set; }

        public string Description { get; private set; }

        public BadgeStyle RightBadge { get; private set; }

        public void SetRightBadge(BadgeStyle badge)
        {
            RightBadge = badge;
        }

        internal void Activate(UIMenu sender)
        {
            if (Activated != null)
                Activated(sender, this);
        }
    }

    public class UIText
    {
        public string Caption { get; set; }
    }

    /// <summary>A texture from the game's files; the text renderer draws none.</summary>
    public class Sprite
    {
        public Sprite(string textureDict, string textureName, Point position, Size size)
        {
        }
    }
}
