// Stands in for Android.Views IMenu, IMenuItem and MenuInflater: a menu of items read from the app's Resources/menu/NAME.xml.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using AndroidStub;

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }
        string Title { get; }
        bool IsVisible { get; }
        IMenuItem SetVisible(bool visible);
    }

    public interface IMenu
    {
        int Size();
        IMenuItem GetItem(int index);
        IMenuItem FindItem(int id);
        IMenuItem Add(int groupId, int itemId, int order, string title);
    }

    /// <summary>The stand-in's menu: a list of items in order (the host lists them and selects one by id).</summary>
    public class Menu : Java.Lang.Object, IMenu
    {
        private readonly List<MenuItem> items = new List<MenuItem>();
        public Menu(Context context) { }
        public int Size() => items.Count;
        public IMenuItem GetItem(int index) => items[index];
        public IMenuItem FindItem(int id) => items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem(itemId, order, title);
            int at = items.FindIndex(i => i.Order > order);
            if (at < 0) items.Add(item); else items.Insert(at, item);
            return item;
        }
        public override string ToString() => string.Join("\n", items.Where(i => i.IsVisible));
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, int order, string title) { ItemId = itemId; Order = order; Title = title; }
        public int ItemId { get; }
        public int Order { get; }
        public string Title { get; }
        public bool IsVisible { get; private set; } = true;
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public override string ToString() => (ResourceNames.Name("Id", ItemId) ?? ItemId.ToString()) + ": " + Title;
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }

        /// <summary>Adds the &lt;item&gt;s of Resources/menu/NAME.xml (android:id, title, orderInCategory, visible) to the menu.</summary>
        public void Inflate(int menuRes, IMenu menu)
        {
            string path = ResourceNames.MenuPath(menuRes) ?? throw new Content.Res.Resources.NotFoundException("menu resource 0x" + menuRes.ToString("x") + " has no file");
            foreach (XElement e in XDocument.Load(path).Root.Descendants().Where(x => x.Name.LocalName == "item"))
            {
                var a = new XmlAttributeSet(e);
                // Items inside a <group> or a nested <menu> all go into this one flat list with
                // group id 0; Android keeps each group's id and attributes and builds a SubMenu
                // for a nested menu.
                IMenuItem item = menu.Add(0, ResourceNames.IdOfReference(a.Android("id")), (int)a.ParseFloat(a.Android("orderInCategory"), 0), a.ResolveString(a.Android("title")) ?? "");
                if (a.Android("visible") == "false") item.SetVisible(false);
            }
        }
    }
}
