// Stands in for Android.Views.Window, IWindowManager and Display: an activity's or dialog's window holds its decor view (a frame of the screen's size) and the content view set into it.
using System;
using Android.Content;
using Android.Widget;

namespace Android.Views
{
    public enum WindowFeatures { NoTitle = 1, Progress = 2, ActionBar = 8, ActionBarOverlay = 9 }

    public class Window : Java.Lang.Object
    {
        private FrameLayout decor;

        private readonly bool attachAtOnce;

        /// <summary>An activity's window is attached as its decor view is made; a dialog's when the dialog shows.</summary>
        public Window(Context context, bool attachAtOnce = true) { Context = context; this.attachAtOnce = attachAtOnce; }
        public Context Context { get; }

        /// <summary>The window's root view: a FrameLayout the size of the screen.</summary>
        public View DecorView
        {
            get
            {
                if (decor == null)
                {
                    decor = new FrameLayout(Context);
                    decor.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                    if (attachAtOnce) { AndroidStub.ViewRoot.Attach(decor); }
                }
                return decor;
            }
        }

        public View PeekDecorView() => decor;
        /// <summary>
        /// Content goes straight into the decor frame, not into a separate content frame inside it
        /// as on Android.
        /// </summary>
        public ViewGroup ContentParent => (ViewGroup)DecorView;

        public void SetContentView(int layoutResID)
        {
            ContentParent.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResID, ContentParent, true);
        }

        public void SetContentView(View view)
        {
            ContentParent.RemoveAllViews();
            ContentParent.AddView(view, view.LayoutParameters ?? new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public View FindViewById(int id) => DecorView.FindViewById(id);
        /// <summary>
        /// Always true and nothing is applied, where Android throws once content has been added.
        /// </summary>
        public bool RequestFeature(WindowFeatures featureId) => true;
        public SoftInput SoftInputMode { get; private set; }
        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
        public void AddFlags(WindowManagerFlags flags) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable drawable) { }
    }

    [Flags] public enum WindowManagerFlags { KeepScreenOn = 128, Fullscreen = 1024 }

    [Flags] public enum SoftInput { StateUnspecified = 0, StateUnchanged = 1, StateHidden = 2, StateAlwaysHidden = 3, StateVisible = 4, StateAlwaysVisible = 5, AdjustResize = 16, AdjustPan = 32 }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public sealed class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public sealed class Display : Java.Lang.Object
    {
        private Android.Util.DisplayMetrics Screen => Android.Content.Res.Resources.System.DisplayMetrics;
        public int Width => Screen.WidthPixels;
        public int Height => Screen.HeightPixels;
        /// <summary>
        /// Always Rotation0, whatever the screen's size.
        /// </summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
        public void GetMetrics(Android.Util.DisplayMetrics outMetrics)
        {
            Android.Util.DisplayMetrics s = Screen;
            outMetrics.WidthPixels = s.WidthPixels;
            outMetrics.HeightPixels = s.HeightPixels;
            outMetrics.Density = s.Density;
            outMetrics.DensityDpi = s.DensityDpi;
            outMetrics.ScaledDensity = s.ScaledDensity;
            outMetrics.Xdpi = s.Xdpi;
            outMetrics.Ydpi = s.Ydpi;
        }
        public void GetSize(Android.Graphics.Point outSize) { outSize.X = Width; outSize.Y = Height; }
    }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }
}
