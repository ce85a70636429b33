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
        private string text;
        private Toast() { }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast { text = text };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => new Toast { text = (context?.Resources ?? Content.Res.Resources.System).GetString(resId) };
        public void SetGravity(GravityFlags gravity, int xOffset, int yOffset) { }
        public void Show() => Host.Print("toast: " + text);
    }

    public class PopupWindow : Java.Lang.Object
    {
        private readonly View content;
        private ViewRoot root;

        public PopupWindow(View contentView, int width, int height) { content = contentView; Width = width; Height = height; }

        public int Width { get; set; }
        public int Height { get; set; }
        public bool Focusable { get; set; }
        public bool OutsideTouchable { get; set; }
        public void SetBackgroundDrawable(Drawable background) { }
        public bool IsShowing => root != null;

        /// <summary>Shows the content view as a window of Width x Height (screen pixels; -1/-2 match or wrap) at (x, y), and prints that it shows.</summary>
        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            if (IsShowing) return;
            var frame = new FrameLayout(content.Context);
            frame.AddView(content, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            root = ViewRoot.Attach(frame);
            root.WidthSpec = Width; root.HeightSpec = Height; root.X = x; root.Y = y;
            Host.Print("popup shown: " + content);
        }

        public void Dismiss()
        {
            if (root == null) return;
            ViewRoot.Detach(root.View);
            ((ViewGroup)root.View).RemoveView(content);
            root = null;
            Host.Print("popup dismissed: " + content);
        }
    }
}
