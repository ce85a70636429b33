// Stands in for Android.Widget Toast and PopupWindow: a toast prints its text on the device's output; a popup window shows its content view as a window of its own.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidStub;

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        public Toast(Context context) { Context = context; }
        public Context Context { get; }
        public string Text { get; private set; }
        public ToastLength Duration { get; set; }
        public GravityFlags Gravity { get; private set; } = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
        public View View { get; set; }

        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context) { Text = text, Duration = duration };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, (context?.Resources ?? Content.Res.Resources.System).GetString(resId), duration);
        public void SetText(string s) => Text = s;
        public void SetText(int resId) => Text = (Context?.Resources ?? Content.Res.Resources.System).GetString(resId);
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) => Gravity = gravity;

        /// <summary>The last toast shown (the host may read it).</summary>
        public static Toast LastShown { get; private set; }

        public void Show()
        {
            LastShown = this;
            Host.Print("toast: " + Text);
        }

        public void Cancel() { }
    }

    public class PopupWindow : Java.Lang.Object
    {
        private View content;
        private ViewRoot root;

        public PopupWindow() { }
        public PopupWindow(Context context) { }
        public PopupWindow(View contentView) : this(contentView, 0, 0) { }
        public PopupWindow(int width, int height) { Width = width; Height = height; }
        public PopupWindow(View contentView, int width, int height) : this(contentView, width, height, false) { }
        public PopupWindow(View contentView, int width, int height, bool focusable) { content = contentView; Width = width; Height = height; Focusable = focusable; }

        public event EventHandler DismissEvent;

        public View ContentView { get => content; set { if (!IsShowing) content = value; } }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public bool Touchable { get; set; } = true;
        public bool OutsideTouchable { get; set; }
        public Drawable Background { get; private set; }
        public void SetBackgroundDrawable(Drawable background) => Background = background;
        public bool IsShowing => root != null;

        /// <summary>Shows the content view as a window of Width x Height at the location; prints that it is shown.</summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            if (IsShowing || content == null) return;
            var frame = new FrameLayout(content.Context);
            frame.AddView(content, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            root = ViewRoot.Attach(frame);
            root.WidthSpec = Width;
            root.HeightSpec = Height;
            root.X = x; root.Y = y;
            Host.Print("popup shown: " + content + " (" + Width + "x" + Height + " at " + x + "," + y + ")");
        }

        public void ShowAsDropDown(View anchor) => ShowAsDropDown(anchor, 0, 0);
        public void ShowAsDropDown(View anchor, int xoff, int yoff)
        {
            int[] loc = new int[2];
            anchor.GetLocationOnScreen(loc);
            ShowAtLocation(anchor, GravityFlags.Top | GravityFlags.Left, loc[0] + xoff, loc[1] + anchor.Height + yoff);
        }

        public void Update(int x, int y, int width, int height)
        {
            Width = width; Height = height;
            if (root == null) return;
            root.X = x; root.Y = y; root.WidthSpec = width; root.HeightSpec = height;
            root.View.RequestLayout();
        }

        public void Dismiss()
        {
            if (root == null) return;
            View frame = root.View;
            root = null;
            ViewRoot.Detach(frame);
            ((ViewGroup)frame).RemoveView(content);
            Host.Print("popup dismissed: " + content);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
