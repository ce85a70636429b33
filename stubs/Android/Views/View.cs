// Stands in for Android.Views.View (with ViewStates, MeasureSpec, GravityFlags, IViewParent, TextAlignment): a plain view object with state, measure/layout/draw passes and touch dispatch.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }
    [Flags]
    public enum GravityFlags { NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, FillHorizontal = 7, CenterVertical = 16, Center = 17, Top = 48, Bottom = 80, FillVertical = 112, Fill = 119 }
    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4, ViewStart = 5, ViewEnd = 6 }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestLayout();
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class View : Java.Lang.Object
    {
        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }
            public bool HasFocus { get; }
        }

        private int left, top, right, bottom, scrollX, scrollY;
        private ViewStates visibility = ViewStates.Visible;
        private ViewGroup.LayoutParams layoutParams;
        private bool hasFocus, pressedInside;
        private float? pivotX, pivotY;
        private int oldWidthSpec = -1, oldHeightSpec = -1;
        internal bool forceLayout = true, layoutRequired, attached, willNotDraw;
        internal IViewParent parent;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { if (attrs is AndroidStub.XmlAttributeSet a) ReadAttributes(a); }
        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // the android: attributes every view reads from its layout XML
        private void ReadAttributes(AndroidStub.XmlAttributeSet a)
        {
            string v;
            if ((v = a.Android("id")) != null) Id = AndroidStub.ResourceNames.IdOfReference(v);
            if ((v = a.Android("visibility")) != null) visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if ((v = a.Android("alpha")) != null) Alpha = a.ParseFloat(v, 1f);
            if ((v = a.Android("enabled")) != null) Enabled = v != "false";
            if ((v = a.Android("clickable")) != null) Clickable = v == "true";
            if ((v = a.Android("background")) != null) Background = a.ResolveDrawable(v);
            int p = a.Dimension(a.Android("padding"), 0);
            PaddingLeft = a.Dimension(a.Android("paddingLeft") ?? a.Android("paddingStart"), p);
            PaddingRight = a.Dimension(a.Android("paddingRight") ?? a.Android("paddingEnd"), p);
            PaddingTop = a.Dimension(a.Android("paddingTop"), p);
            PaddingBottom = a.Dimension(a.Android("paddingBottom"), p);
        }

        // ---- state ----
        public virtual Context Context { get; }
        public virtual Resources Resources => Context?.Resources ?? Resources.System;
        public virtual int Id { get; set; } = -1;
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Clickable { get; set; }
        public virtual bool Focusable { get; set; }
        public virtual bool FocusableInTouchMode { get; set; }
        public virtual float Alpha { get; set; } = 1f;
        public virtual float Elevation { get; set; }
        public virtual TextAlignment TextAlignment { get; set; }
        public virtual bool HorizontalScrollBarEnabled { get; set; } = true;
        public virtual bool VerticalScrollBarEnabled { get; set; } = true;
        public virtual int PaddingLeft { get; private set; }
        public virtual int PaddingTop { get; private set; }
        public virtual int PaddingRight { get; private set; }
        public virtual int PaddingBottom { get; private set; }
        public virtual void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
            RequestLayout();
        }

        public virtual ViewStates Visibility
        {
            get => visibility;
            set
            {
                if (visibility == value) return;
                bool gone = visibility == ViewStates.Gone || value == ViewStates.Gone;
                visibility = value;
                if (gone) RequestLayout();
            }
        }

        public virtual ViewGroup.LayoutParams LayoutParameters { get => layoutParams; set { layoutParams = value; RequestLayout(); } }
        public virtual IViewParent Parent => parent;
        public virtual View RootView { get { View v = this; while (v.parent is View p) v = p; return v; } }
        internal bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.parent as View) if (v.visibility != ViewStates.Visible) return false;
                return attached;
            }
        }

        // ---- geometry ----
        public int Left { get => left; set => SetFrame(value, top, right, bottom); }
        public int Top { get => top; set => SetFrame(left, value, right, bottom); }
        public int Right { get => right; set => SetFrame(left, top, value, bottom); }
        public int Bottom { get => bottom; set => SetFrame(left, top, right, value); }
        public int Width => right - left;
        public int Height => bottom - top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public virtual int ScrollX { get => scrollX; set => ScrollTo(value, scrollY); }
        public virtual int ScrollY { get => scrollY; set => ScrollTo(scrollX, value); }
        public virtual float TranslationX { get; set; }
        public virtual float TranslationY { get; set; }
        public virtual float ScaleX { get; set; } = 1f;
        public virtual float ScaleY { get; set; } = 1f;
        public virtual float Rotation { get; set; }
        public virtual float RotationX { get; set; }
        public virtual float RotationY { get; set; }
        public virtual float PivotX { get => pivotX ?? Width / 2f; set => pivotX = value; }
        public virtual float PivotY { get => pivotY ?? Height / 2f; set => pivotY = value; }

        public virtual void ScrollTo(int x, int y)
        {
            if (x == scrollX && y == scrollY) return;
            int ox = scrollX, oy = scrollY;
            scrollX = x; scrollY = y;
            OnScrollChanged(x, y, ox, oy);
        }
        public void ScrollBy(int x, int y) => ScrollTo(scrollX + x, scrollY + y);
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }

        // Android calls OnSizeChanged whenever the frame's size changes (Layout or Left/Top/Right/Bottom set)
        private void SetFrame(int l, int t, int r, int b)
        {
            int oldW = Width, oldH = Height;
            left = l; top = t; right = r; bottom = b;
            if (oldW != Width || oldH != Height) OnSizeChanged(Width, Height, oldW, oldH);
        }

        // ---- measure / layout ----
        /// <summary>Calls OnMeasure when a layout was asked for or the specs changed.</summary>
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (!forceLayout && widthMeasureSpec == oldWidthSpec && heightMeasureSpec == oldHeightSpec) return;
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
            layoutRequired = true;
            oldWidthSpec = widthMeasureSpec; oldHeightSpec = heightMeasureSpec;
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Takes 0 as the size for an Unspecified spec, where Android uses the suggested
            // minimum size (the larger of the minimum size and the background's minimum).
            SetMeasuredDimension(GetDefaultSize(0, widthMeasureSpec), GetDefaultSize(0, heightMeasureSpec));
        }

        public static int GetDefaultSize(int size, int measureSpec) => MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);

        public static int ResolveSize(int size, int measureSpec)
        {
            int specSize = MeasureSpec.GetSize(measureSpec);
            switch (MeasureSpec.GetMode(measureSpec))
            {
                case MeasureSpecMode.Exactly: return specSize;
                case MeasureSpecMode.AtMost: return Math.Min(size, specSize);
                default: return size;
            }
        }

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight) { MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight; }

        /// <summary>Sets the frame, then calls OnLayout when it changed or a layout was asked for.</summary>
        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != left || t != top || r != right || b != bottom;
            if (changed) SetFrame(l, t, r, b);
            if (changed || layoutRequired || forceLayout) { OnLayout(changed, l, t, r, b); layoutRequired = false; }
            forceLayout = false;
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

        /// <summary>Marks this view and its parents; the window lays them out again on the main looper.</summary>
        public virtual void RequestLayout()
        {
            forceLayout = true;
            if (parent != null) parent.RequestLayout();
            else AndroidStub.ViewRoot.Of(this)?.ScheduleTraversal();
        }

        // ---- drawing (nothing is shown: Draw runs when the host or the app draws a view onto a canvas) ----
        public virtual Drawable Background { get; set; }
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public void SetBackgroundResource(int resid) => Background = resid == 0 ? null : Resources.GetDrawable(resid);
        public void SetWillNotDraw(bool willNotDraw) => this.willNotDraw = willNotDraw;
        /// <summary>
        /// Does nothing here, unlike Android, where it schedules the view to be drawn again.
        /// </summary>
        public virtual void Invalidate() { }
        public virtual void Invalidate(int l, int t, int r, int b) => Invalidate();

        /// <summary>Draws the background, OnDraw and the children, in this view's own coordinates.</summary>
        public virtual void Draw(Canvas canvas)
        {
            if (Background != null) { Background.SetBounds(0, 0, Width, Height); Background.Draw(canvas); }
            if (!willNotDraw || Background != null) OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }

        // ---- transforms: translation, then scale and rotation about the pivot ----
        internal void MapToParent(ref float x, ref float y)
        {
            if (ScaleX != 1 || ScaleY != 1 || Rotation != 0)
            {
                float px = PivotX, py = PivotY, dx = (x - px) * ScaleX, dy = (y - py) * ScaleY;
                double rad = Rotation * Math.PI / 180.0;
                float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
                x = px + dx * c - dy * s;
                y = py + dx * s + dy * c;
            }
            x += left + TranslationX;
            y += top + TranslationY;
        }

        internal void MapFromParent(ref float x, ref float y)
        {
            x -= left + TranslationX;
            y -= top + TranslationY;
            if (ScaleX != 1 || ScaleY != 1 || Rotation != 0)
            {
                float px = PivotX, py = PivotY, dx = x - px, dy = y - py;
                double rad = -Rotation * Math.PI / 180.0;
                float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
                x = px + (ScaleX == 0 ? 0 : (dx * c - dy * s) / ScaleX);
                y = py + (ScaleY == 0 ? 0 : (dx * s + dy * c) / ScaleY);
            }
        }

        /// <summary>The view's bounds in its parent, with its transform applied.</summary>
        public virtual void GetHitRect(Rect outRect)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                float x = i == 1 || i == 2 ? Width : 0, y = i >= 2 ? Height : 0;
                MapToParent(ref x, ref y);
                minX = Math.Min(minX, x); minY = Math.Min(minY, y); maxX = Math.Max(maxX, x); maxY = Math.Max(maxY, y);
            }
            outRect.Set((int)Math.Floor(minX), (int)Math.Floor(minY), (int)Math.Ceiling(maxX), (int)Math.Ceiling(maxY));
        }

        public virtual void GetLocationOnScreen(int[] location)
        {
            float x = 0, y = 0;
            AndroidStub.ViewRoot.ToWindow(this, ref x, ref y);
            AndroidStub.ViewRoot r = AndroidStub.ViewRoot.Of(this);
            location[0] = (int)x + (r?.X ?? 0);
            location[1] = (int)y + (r?.Y ?? 0);
        }

        public virtual void BringToFront() => (parent as ViewGroup)?.BringChildToFront(this);

        // ---- events ----
        private EventHandler click;
        /// <summary>Subscribing makes the view clickable, as setOnClickListener does.</summary>
        public event EventHandler Click { add { click += value; Clickable = true; } remove { click -= value; } }
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public virtual bool PerformClick()
        {
            if (click == null) return false;
            click(this, EventArgs.Empty);
            return true;
        }

        /// <summary>The Touch listeners first (when enabled), then OnTouchEvent; the event is in this view's coordinates.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Enabled && Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        /// <summary>A clickable view takes the gesture and clicks when it ends inside the view.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Clickable || !Enabled) return Clickable;
            bool inside = e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() < Width && e.GetY() < Height;
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down: pressedInside = true; if (FocusableInTouchMode) RequestFocus(); break;
                case MotionEventActions.Move: pressedInside &= inside; break;
                case MotionEventActions.Up: if (pressedInside && inside) PerformClick(); pressedInside = false; break;
                case MotionEventActions.Cancel: pressedInside = false; break;
            }
            return true;
        }

        // ---- focus ----
        public virtual bool HasFocus => hasFocus;
        public virtual bool RequestFocus()
        {
            if (hasFocus) return true;
            // Any view takes the focus here and true is returned, even when it is not focusable or
            // is hidden; Android refuses those views and returns false.
            View old = AndroidStub.ViewRoot.FindFocus(RootView);
            old?.SetFocus(false);
            SetFocus(true);
            return true;
        }
        public virtual void ClearFocus() { if (hasFocus) SetFocus(false); }
        private void SetFocus(bool f) { hasFocus = f; FocusChange?.Invoke(this, new FocusChangeEventArgs(f)); }
        public virtual View FindFocus() => AndroidStub.ViewRoot.FindFocus(this);
        public virtual Android.OS.IBinder WindowToken => attached ? AndroidStub.ViewRoot.Token : null;

        // ---- attach to a window ----
        internal virtual void DispatchAttachedToWindow() { if (!attached) { attached = true; OnAttachedToWindow(); } }
        internal virtual void DispatchDetachedFromWindow() { if (attached) { hasFocus = false; OnDetachedFromWindow(); attached = false; } }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        // ---- animation ----
        public Animations.Animation Animation { get; private set; }

        /// <summary>Runs the animation frame by frame on the main looper's clock, then raises its AnimationEnd.</summary>
        public void StartAnimation(Animations.Animation animation)
        {
            Animation = animation;
            if (animation == null) return;
            animation.Reset();
            View p = parent as View;
            animation.Initialize(Width, Height, p?.Width ?? Width, p?.Height ?? Height);
            void Frame()
            {
                if (Animation != animation) return;
                if (animation.Step(Android.OS.SystemClock.UptimeMillis())) { PostOnAnimation(Frame); return; }
                Animation = null;
                animation.End();
            }
            PostOnAnimation(Frame);
        }

        // ---- the main looper ----
        public virtual bool Post(Action action) => AndroidStub.ViewRoot.Handler.Post(action);
        /// <summary>
        /// Post and PostDelayed go to the main looper whether or not the view is attached; Android
        /// holds actions posted to a detached view until it is attached.
        /// </summary>
        public virtual bool PostDelayed(Action action, long delayMillis) => AndroidStub.ViewRoot.Handler.PostDelayed(action, delayMillis);
        public virtual bool RemoveCallbacks(Action action) { AndroidStub.ViewRoot.Handler.RemoveCallbacks(action); return true; }
        /// <summary>Runs at the next frame: 16 ms later on the main looper.</summary>
        public virtual void PostOnAnimation(Action action) => AndroidStub.ViewRoot.Handler.PostDelayed(action, AndroidStub.ViewRoot.FrameMillis);
        public virtual void PostOnAnimation(Java.Lang.IRunnable action) => AndroidStub.ViewRoot.Handler.PostDelayed(action, AndroidStub.ViewRoot.FrameMillis);

        // ---- lookup and inflation ----
        public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public override string ToString()
        {
            string name = Id != -1 ? AndroidStub.ResourceNames.Name("Id", Id) : null;
            return GetType().Name + (name != null ? " #" + name : "");
        }
    }
}
