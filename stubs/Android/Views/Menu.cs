// Stands in for Android.Views IMenu, IMenuItem, ISubMenu and MenuInflater: a menu of items read from the app's Resources/menu/NAME.xml.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using AndroidStub;

namespace Android.Views
{
    public enum ShowAsAction { Never = 0, IfRoom = 1, Always = 2, WithText = 4, CollapseActionView = 8 }

    public interface IMenuItem
    {
        int ItemId { get; }
        int GroupId { get; }
        int Order { get; }
        string Title { get; }
        bool IsVisible { get; }
        bool IsEnabled { get; }
        bool IsCheckable { get; }
        bool IsChecked { get; }
        bool HasSubMenu { get; }
        ISubMenu SubMenu { get; }
        Drawable Icon { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetTitle(int title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetEnabled(bool enabled);
        IMenuItem SetCheckable(bool checkable);
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetIcon(Drawable icon);
        void SetShowAsAction(ShowAsAction actionEnum);
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(string title);
        IMenuItem Add(int titleRes);
        IMenuItem Add(int groupId, int itemId, int order, string title);
        IMenuItem Add(int groupId, int itemId, int order, int titleRes);
        ISubMenu AddSubMenu(string title);
        ISubMenu AddSubMenu(int groupId, int itemId, int order, string title);
        void RemoveItem(int id);
        void Clear();
        bool HasVisibleItems { get; }
    }

    public interface ISubMenu : IMenu
    {
        IMenuItem Item { get; }
    }

    /// <summary>The stand-in's menu: a list of items (the host lists them and selects one by id).</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();

        public Menu(Context context) { Context = context; }
        public Context Context { get; }
        public IReadOnlyList<IMenuItem> Items => items;

        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public IMenuItem FindItem(int id)
        {
            foreach (MenuItem i in items)
            {
                if (i.ItemId == id) return i;
                IMenuItem s = i.SubMenu?.FindItem(id);
                if (s != null) return s;
            }
            return null;
        }
        public IMenuItem Add(string title) => Add(0, 0, 0, title);
        public IMenuItem Add(int titleRes) => Add(0, 0, 0, titleRes);
        public IMenuItem Add(int groupId, int itemId, int order, int titleRes) => Add(groupId, itemId, order, (Context?.Resources ?? Content.Res.Resources.System).GetString(titleRes));
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(this, groupId, itemId, order, title);
            int at = items.FindIndex(i => i.Order > order);
            if (at < 0) items.Add(item); else items.Insert(at, item);
            return item;
        }
        public ISubMenu AddSubMenu(string title) => AddSubMenu(0, 0, 0, title);
        public ISubMenu AddSubMenu(int groupId, int itemId, int order, string title)
        {
            var item = (MenuItem)Add(groupId, itemId, order, title);
            item.sub = new SubMenu(Context, item);
            return item.sub;
        }
        public void RemoveItem(int id) => items.RemoveAll(i => i.ItemId == id);
        public void Clear() => items.Clear();
        public bool HasVisibleItems => items.Any(i => i.IsVisible);

        public override string ToString() => string.Join("\n", items.Select(i => i.ToString()));
    }

    public class SubMenu : Menu, ISubMenu
    {
        public SubMenu(Context context, IMenuItem item) : base(context) { Item = item; }
        public IMenuItem Item { get; }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        internal SubMenu sub;
        private readonly Menu menu;

        public MenuItem(Menu menu, int groupId, int itemId, int order, string title)
        {
            this.menu = menu; GroupId = groupId; ItemId = itemId; Order = order; Title = title;
        }

        public int ItemId { get; }
        public int GroupId { get; }
        public int Order { get; }
        public string Title { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public bool IsEnabled { get; private set; } = true;
        public bool IsCheckable { get; private set; }
        public bool IsChecked { get; private set; }
        public bool HasSubMenu => sub != null;
        public ISubMenu SubMenu => sub;
        public Drawable Icon { get; private set; }
        public ShowAsAction ShowAsAction { get; private set; }

        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetTitle(int title) { Title = (menu.Context?.Resources ?? Content.Res.Resources.System).GetString(title); return this; }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetEnabled(bool enabled) { IsEnabled = enabled; return this; }
        public IMenuItem SetCheckable(bool checkable) { IsCheckable = checkable; return this; }
        public IMenuItem SetChecked(bool @checked) { IsChecked = @checked; return this; }
        public IMenuItem SetIcon(int iconRes)
        {
            try { Icon = iconRes == 0 ? null : Content.Res.Resources.System.GetDrawable(iconRes); } catch (Content.Res.Resources.NotFoundException) { Icon = null; }
            return this;
        }
        public IMenuItem SetIcon(Drawable icon) { Icon = icon; return this; }
        public void SetShowAsAction(ShowAsAction actionEnum) { ShowAsAction = actionEnum; }

        public override string ToString()
        {
            string id = ResourceNames.Name("Id", ItemId);
            return (id ?? ItemId.ToString()) + ": " + Title + (IsVisible ? "" : " (hidden)") + (IsEnabled ? "" : " (disabled)");
        }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { Context = context; }
        public Context Context { get; }

        /// <summary>Adds the items of Resources/menu/NAME.xml (id, title, icon, visible, enabled, checkable, orderInCategory, sub menus) to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            string path = ResourceNames.MenuPath(menuRes);
            if (path == null) throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + menuRes.ToString("x") + " (menu/" + (ResourceNames.Name("Menu", menuRes) ?? "?") + ") has no file");
            AddItems(XDocument.Load(path).Root, menu, 0);
        }

        private void AddItems(XElement xml, IMenu menu, int groupId)
        {
            foreach (XElement e in xml.Elements())
            {
                var a = new XmlAttributeSet(e, null);
                if (e.Name.LocalName == "group")
                {
                    AddItems(e, menu, ResourceNames.IdOfReference(a.Android("id")));
                    continue;
                }
                if (e.Name.LocalName != "item") continue;
                int id = ResourceNames.IdOfReference(a.Android("id"));
                int order = a.GetAttributeIntValue(XmlAttributeSet.AndroidNs, "orderInCategory", 0);
                string title = a.ResolveString(a.Android("title")) ?? "";
                XElement subXml = e.Elements().FirstOrDefault(x => x.Name.LocalName == "menu");
                IMenuItem item;
                if (subXml != null)
                {
                    ISubMenu sub = menu.AddSubMenu(groupId, id, order, title);
                    AddItems(subXml, sub, 0);
                    item = sub.Item;
                }
                else item = menu.Add(groupId, id, order, title);
                if (a.Android("visible") == "false") item.SetVisible(false);
                if (a.Android("enabled") == "false") item.SetEnabled(false);
                if (a.Android("checkable") == "true") item.SetCheckable(true);
                if (a.Android("checked") == "true") item.SetChecked(true);
                int icon = ResourceNames.IdOfReference(a.Android("icon"));
                if (icon != 0) item.SetIcon(icon);
            }
        }
    }
}
