// Stands in for Android.Views.View (with ViewStates, MeasureSpec, GravityFlags, IViewParent, TextAlignment): a plain view object with state, measure/layout/draw passes and touch dispatch.
using System;
using System.Collections.Generic;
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
    public enum GravityFlags
    {
        NoGravity = 0, CenterHorizontal = 1, Left = 3, Right = 5, FillHorizontal = 7, CenterVertical = 16, Center = 17,
        Top = 48, Bottom = 80, FillVertical = 112, Fill = 119, Start = 8388611, End = 8388613
    }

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

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public interface IOnClickListener { void OnClick(View v); }
        public interface IOnTouchListener { bool OnTouch(View v, MotionEvent e); }

        private int left, top, right, bottom;
        private ViewStates visibility = ViewStates.Visible;
        private ViewGroup.LayoutParams layoutParams;
        private IOnClickListener clickListener;
        private IOnTouchListener touchListener;
        private bool hasFocus;
        internal bool forceLayout = true, layoutRequired, attached, willNotDraw;
        private int oldWidthSpec = -1, oldHeightSpec = -1;
        internal IViewParent parent;

        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context, attrs, 0) { }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context) { if (attrs != null) ReadAttributes(attrs); }
        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs, defStyleAttr) { }
        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        // the android: attributes every view reads from its layout XML
        private void ReadAttributes(IAttributeSet attrs)
        {
            var a = attrs as AndroidStub.XmlAttributeSet;
            if (a == null) return;
            string v;
            if ((v = a.Android("id")) != null) Id = AndroidStub.ResourceNames.IdOfReference(v);
            if ((v = a.Android("visibility")) != null) visibility = v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if ((v = a.Android("alpha")) != null) Alpha = a.ParseFloat(v, 1f);
            if ((v = a.Android("enabled")) != null) Enabled = v != "false";
            if ((v = a.Android("clickable")) != null) Clickable = v == "true";
            int p = a.Dimension(a.Android("padding"), 0);
            PaddingLeft = a.Dimension(a.Android("paddingLeft") ?? a.Android("paddingStart") ?? a.Android("paddingHorizontal"), p);
            PaddingRight = a.Dimension(a.Android("paddingRight") ?? a.Android("paddingEnd") ?? a.Android("paddingHorizontal"), p);
            PaddingTop = a.Dimension(a.Android("paddingTop") ?? a.Android("paddingVertical"), p);
            PaddingBottom = a.Dimension(a.Android("paddingBottom") ?? a.Android("paddingVertical"), p);
            if ((v = a.Android("background")) != null) Background = a.ResolveDrawable(v);
            if ((v = a.Android("rotation")) != null) Rotation = a.ParseFloat(v, 0f);
            if ((v = a.Android("translationX")) != null) TranslationX = a.Dimension(v, 0);
            if ((v = a.Android("translationY")) != null) TranslationY = a.Dimension(v, 0);
            if ((v = a.Android("scaleX")) != null) ScaleX = a.ParseFloat(v, 1f);
            if ((v = a.Android("scaleY")) != null) ScaleY = a.ParseFloat(v, 1f);
            if ((v = a.Android("minWidth")) != null) MinimumWidth = a.Dimension(v, 0);
            if ((v = a.Android("minHeight")) != null) MinimumHeight = a.Dimension(v, 0);
        }

        protected virtual void OnFinishInflate() { }
        internal void PerformFinishInflate() => OnFinishInflate();

        // ---- state ----
        public virtual Context Context { get; }
        public virtual Resources Resources => Context?.Resources ?? Resources.System;
        public virtual int Id { get; set; } = -1;
        public virtual Java.Lang.Object Tag { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual bool Clickable { get; set; }
        public virtual bool LongClickable { get; set; }
        public virtual bool Focusable { get; set; }
        public virtual bool FocusableInTouchMode { get; set; }
        public virtual bool Selected { get; set; }
        public virtual bool Pressed { get; set; }
        public virtual float Alpha { get; set; } = 1f;
        public virtual float Elevation { get; set; }
        public virtual int MinimumWidth { get; set; }
        public virtual int MinimumHeight { get; set; }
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
                Invalidate();
            }
        }

        public virtual ViewGroup.LayoutParams LayoutParameters
        {
            get => layoutParams;
            set { layoutParams = value; RequestLayout(); }
        }

        public virtual IViewParent Parent => parent;
        public virtual View RootView { get { View v = this; while (v.parent is View p) v = p; return v; } }
        public virtual bool IsAttachedToWindow => attached;
        public virtual bool IsShown
        {
            get
            {
                for (View v = this; v != null; v = v.parent as View) if (v.visibility != ViewStates.Visible) return false;
                return attached;
            }
        }

        // ---- geometry ----
        public int Left { get => left; set => SetFrameEdge(value, top, right, bottom); }
        public int Top { get => top; set => SetFrameEdge(left, value, right, bottom); }
        public int Right { get => right; set => SetFrameEdge(left, top, value, bottom); }
        public int Bottom { get => bottom; set => SetFrameEdge(left, top, right, value); }
        public int Width => right - left;
        public int Height => bottom - top;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        private int scrollX, scrollY;
        public virtual int ScrollX { get => scrollX; set => ScrollTo(value, scrollY); }
        public virtual int ScrollY { get => scrollY; set => ScrollTo(scrollX, value); }
        public virtual void ScrollTo(int x, int y)
        {
            if (x == scrollX && y == scrollY) return;
            int ox = scrollX, oy = scrollY;
            scrollX = x; scrollY = y;
            OnScrollChanged(x, y, ox, oy);
            Invalidate();
        }
        public virtual void ScrollBy(int x, int y) => ScrollTo(scrollX + x, scrollY + y);
        protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
        public virtual float TranslationX { get; set; }
        public virtual float TranslationY { get; set; }
        public virtual float ScaleX { get; set; } = 1f;
        public virtual float ScaleY { get; set; } = 1f;
        public virtual float Rotation { get; set; }
        public virtual float RotationX { get; set; }
        public virtual float RotationY { get; set; }
        private float? pivotX, pivotY;
        public virtual float PivotX { get => pivotX ?? Width / 2f; set => pivotX = value; }
        public virtual float PivotY { get => pivotY ?? Height / 2f; set => pivotY = value; }
        public virtual float GetX() => left + TranslationX;
        public virtual float GetY() => top + TranslationY;
        public virtual void SetX(float x) => TranslationX = x - left;
        public virtual void SetY(float y) => TranslationY = y - top;

        private void SetFrameEdge(int l, int t, int r, int b)
        {
            int oldW = Width, oldH = Height;
            left = l; top = t; right = r; bottom = b;
            if (oldW != Width || oldH != Height) OnSizeChanged(Width, Height, oldW, oldH);
        }

        // ---- measure / layout ----
        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            if (forceLayout || widthMeasureSpec != oldWidthSpec || heightMeasureSpec != oldHeightSpec)
            {
                OnMeasure(widthMeasureSpec, heightMeasureSpec);
                layoutRequired = true;
                oldWidthSpec = widthMeasureSpec;
                oldHeightSpec = heightMeasureSpec;
            }
        }

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
        }

        protected virtual int SuggestedMinimumWidth => MinimumWidth;
        protected virtual int SuggestedMinimumHeight => MinimumHeight;

        public static int GetDefaultSize(int size, int measureSpec)
        {
            return MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
        }

        /// <summary>Size wanted within the spec: exact size, at most the spec, or as wanted.</summary>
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

        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth;
            MeasuredHeight = measuredHeight;
        }

        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != left || t != top || r != right || b != bottom;
            if (changed) SetFrameEdge(l, t, r, b);
            if (changed || layoutRequired || forceLayout)
            {
                OnLayout(changed, l, t, r, b);
                layoutRequired = false;
            }
            forceLayout = false;
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }

        public virtual void RequestLayout()
        {
            forceLayout = true;
            if (parent != null) parent.RequestLayout();
            else AndroidStub.ViewRoot.Of(this)?.ScheduleTraversal();
        }

        public virtual bool IsLayoutRequested => forceLayout;
        public virtual void ForceLayout() { forceLayout = true; }

        // ---- drawing ----
        public virtual Drawable Background { get; set; }
        public void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); Invalidate(); }
        public void SetBackgroundResource(int resid) { Background = resid == 0 ? null : Resources.GetDrawable(resid); Invalidate(); }
        public void SetBackgroundDrawable(Drawable d) { Background = d; Invalidate(); }
        public void SetWillNotDraw(bool willNotDraw) { this.willNotDraw = willNotDraw; }
        public virtual void Invalidate() { }
        public virtual void Invalidate(int l, int t, int r, int b) => Invalidate();
        public virtual void Invalidate(Rect dirty) => Invalidate();
        public virtual void PostInvalidate() => Post(Invalidate);
        public virtual void PostInvalidateOnAnimation() => PostOnAnimation(Invalidate);

        /// <summary>Draws the background, OnDraw and the children onto the canvas, in this view's own coordinates.</summary>
        public virtual void Draw(Canvas canvas)
        {
            if (Background != null)
            {
                Background.SetBounds(0, 0, Width, Height);
                Background.Draw(canvas);
            }
            if (!willNotDraw || Background != null) OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }

        // ---- transforms ----
        /// <summary>True when translation, scale and rotation are all neutral.</summary>
        public bool HasIdentityTransform => TranslationX == 0 && TranslationY == 0 && ScaleX == 1 && ScaleY == 1 && Rotation == 0;

        /// <summary>Maps a point of this view's own space into its parent's space (before the parent's scroll).</summary>
        internal void MapToParent(ref float x, ref float y)
        {
            if (ScaleX != 1 || ScaleY != 1 || Rotation != 0)
            {
                float px = PivotX, py = PivotY;
                float dx = (x - px) * ScaleX, dy = (y - py) * ScaleY;
                double rad = Rotation * Math.PI / 180.0;
                float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
                x = px + dx * c - dy * s;
                y = py + dx * s + dy * c;
            }
            x += left + TranslationX;
            y += top + TranslationY;
        }

        /// <summary>Maps a point of the parent's space (after the parent's scroll) into this view's own space.</summary>
        internal void MapFromParent(ref float x, ref float y)
        {
            x -= left + TranslationX;
            y -= top + TranslationY;
            if (ScaleX != 1 || ScaleY != 1 || Rotation != 0)
            {
                float px = PivotX, py = PivotY;
                double rad = -Rotation * Math.PI / 180.0;
                float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
                float dx = x - px, dy = y - py;
                float rx = dx * c - dy * s, ry = dx * s + dy * c;
                x = px + (ScaleX == 0 ? 0 : rx / ScaleX);
                y = py + (ScaleY == 0 ? 0 : ry / ScaleY);
            }
        }

        /// <summary>The view's bounds in its parent, with its transform applied.</summary>
        public virtual void GetHitRect(Rect outRect)
        {
            float[] xs = { 0, Width, Width, 0 }, ys = { 0, 0, Height, Height };
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < 4; i++)
            {
                float x = xs[i], y = ys[i];
                MapToParent(ref x, ref y);
                minX = Math.Min(minX, x); minY = Math.Min(minY, y); maxX = Math.Max(maxX, x); maxY = Math.Max(maxY, y);
            }
            outRect.Set((int)Math.Floor(minX), (int)Math.Floor(minY), (int)Math.Ceiling(maxX), (int)Math.Ceiling(maxY));
        }

        public virtual void GetLocationOnScreen(int[] location)
        {
            float x = 0, y = 0;
            for (View v = this; v != null; v = v.parent as View)
            {
                v.MapToParent(ref x, ref y);
                if (v.parent is View p) { x -= p.ScrollX; y -= p.ScrollY; }
            }
            location[0] = (int)x;
            location[1] = (int)y;
        }

        public virtual void GetLocationInWindow(int[] location) => GetLocationOnScreen(location);

        public virtual bool GetGlobalVisibleRect(Rect r)
        {
            int[] loc = new int[2];
            GetLocationOnScreen(loc);
            r.Set(loc[0], loc[1], loc[0] + Width, loc[1] + Height);
            return IsShown;
        }

        public virtual void BringToFront() { (parent as ViewGroup)?.BringChildToFront(this); }

        // ---- events ----
        public event EventHandler Click
        {
            add { clickHandlers += value; Clickable = true; }
            remove { clickHandlers -= value; }
        }
        private EventHandler clickHandlers;

        public event EventHandler<LongClickEventArgs> LongClick
        {
            add { longClickHandlers += value; LongClickable = true; }
            remove { longClickHandlers -= value; }
        }
        private EventHandler<LongClickEventArgs> longClickHandlers;

        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; if (l != null) Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; }
        public bool HasOnClickListeners => clickHandlers != null || clickListener != null;

        public virtual bool PerformClick()
        {
            bool handled = false;
            if (clickListener != null) { clickListener.OnClick(this); handled = true; }
            if (clickHandlers != null) { clickHandlers(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            if (longClickHandlers == null) return false;
            var args = new LongClickEventArgs(true);
            longClickHandlers(this, args);
            return args.Handled;
        }

        /// <summary>Gives the event to the touch listener, then to OnTouchEvent (the event is in this view's coordinates).</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Enabled && touchListener != null && touchListener.OnTouch(this, e)) return true;
            if (Enabled && Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        private bool pressedInside;

        /// <summary>A clickable view takes the gesture and clicks when it ends inside the view.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            bool clickable = Clickable || LongClickable;
            if (!Enabled) return clickable;
            if (!clickable) return false;
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    pressedInside = true; Pressed = true;
                    if (Focusable && FocusableInTouchMode) RequestFocus();
                    break;
                case MotionEventActions.Move:
                    if (e.GetX() < 0 || e.GetY() < 0 || e.GetX() >= Width || e.GetY() >= Height) pressedInside = false;
                    break;
                case MotionEventActions.Up:
                    Pressed = false;
                    if (pressedInside && e.GetX() >= 0 && e.GetY() >= 0 && e.GetX() < Width && e.GetY() < Height) PerformClick();
                    pressedInside = false;
                    break;
                case MotionEventActions.Cancel:
                    Pressed = false; pressedInside = false;
                    break;
            }
            return true;
        }

        // ---- focus ----
        public virtual bool HasFocus => hasFocus;
        public virtual bool IsFocused => hasFocus;
        public virtual bool RequestFocus()
        {
            if (hasFocus) return true;
            View root = RootView;
            View old = AndroidStub.ViewRoot.FindFocus(root);
            if (old != null && old != this) old.SetFocus(false);
            SetFocus(true);
            return true;
        }
        public virtual void ClearFocus() { if (hasFocus) SetFocus(false); }
        internal void SetFocus(bool f)
        {
            hasFocus = f;
            OnFocusChanged(f);
            FocusChange?.Invoke(this, new FocusChangeEventArgs(f));
        }
        protected virtual void OnFocusChanged(bool gainFocus) { }
        public virtual View FindFocus() => AndroidStub.ViewRoot.FindFocus(this);
        public virtual Android.OS.IBinder WindowToken => attached ? AndroidStub.ViewRoot.Token : null;

        // ---- attach ----
        internal virtual void DispatchAttachedToWindow()
        {
            if (attached) return;
            attached = true;
            OnAttachedToWindow();
        }
        internal virtual void DispatchDetachedFromWindow()
        {
            if (!attached) return;
            if (hasFocus) hasFocus = false;
            OnDetachedFromWindow();
            attached = false;
        }
        protected virtual void OnAttachedToWindow() { }
        protected virtual void OnDetachedFromWindow() { }

        // ---- animation ----
        public Animations.Animation Animation { get; private set; }

        /// <summary>Runs the animation frame by frame on the main looper (its clock), then raises its AnimationEnd.</summary>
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
                if (animation.Step(Android.OS.SystemClock.UptimeMillis())) { Invalidate(); PostOnAnimation(Frame); return; }
                if (!animation.FillAfter) Animation = null;
                animation.End();
            }
            PostOnAnimation(Frame);
        }

        public void ClearAnimation()
        {
            Animations.Animation a = Animation;
            Animation = null;
            if (a != null && a.HasStarted && !a.HasEnded) { a.Cancel(); a.End(); }
        }

        // ---- the main looper ----
        public virtual bool Post(Action action) { AndroidStub.ViewRoot.Handler.Post(action); return true; }
        public virtual bool Post(Java.Lang.IRunnable action) { AndroidStub.ViewRoot.Handler.Post(action); return true; }
        public virtual bool PostDelayed(Action action, long delayMillis) { AndroidStub.ViewRoot.Handler.PostDelayed(action, delayMillis); return true; }
        public virtual bool PostDelayed(Java.Lang.IRunnable action, long delayMillis) { AndroidStub.ViewRoot.Handler.PostDelayed(action, delayMillis); return true; }
        public virtual bool RemoveCallbacks(Action action) { AndroidStub.ViewRoot.Handler.RemoveCallbacks(action); return true; }
        public virtual bool RemoveCallbacks(Java.Lang.IRunnable action) { AndroidStub.ViewRoot.Handler.RemoveCallbacks(action); return true; }
        /// <summary>Runs at the next frame (16 ms later on the main looper).</summary>
        public virtual void PostOnAnimation(Action action) => AndroidStub.ViewRoot.Handler.PostDelayed(action, AndroidStub.ViewRoot.FrameMillis);
        public virtual void PostOnAnimation(Java.Lang.IRunnable action) => AndroidStub.ViewRoot.Handler.PostDelayed(action, AndroidStub.ViewRoot.FrameMillis);

        // ---- lookup and inflation ----
        public View FindViewById(int id) => id == -1 ? null : FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;
        public View FindViewWithTag(Java.Lang.Object tag) => FindViewWithTagTraversal(tag);
        internal virtual View FindViewWithTagTraversal(Java.Lang.Object tag) => Tag != null && Tag.Equals(tag) ? this : null;

        public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

        public override string ToString()
        {
            string name = Id != -1 ? AndroidStub.ResourceNames.Name("Id", Id) : null;
            return GetType().Name + (name != null ? " #" + name : "");
        }
    }
}
