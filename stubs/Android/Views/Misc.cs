// Stands in for smaller parts of Android.Views: KeyEvent, TextureView (a bitmap the app draws into), Animations
// (Animation run frame by frame on the main looper) and InputMethods (the soft keyboard, which is never shown).
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum Keycode { Unknown = 0, Back = 4, Enter = 66, Del = 67, Menu = 82 }
    public enum KeyEventActions { Down = 0, Up = 1, Multiple = 2 }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    /// <summary>A view whose surface is a bitmap of its size: LockCanvas draws into it, Draw shows it. The listener hears when it is available, resized and destroyed.</summary>
    public class TextureView : View
    {
        public interface ISurfaceTextureListener
        {
            void OnSurfaceTextureAvailable(SurfaceTexture surface, int width, int height);
            bool OnSurfaceTextureDestroyed(SurfaceTexture surface);
            void OnSurfaceTextureSizeChanged(SurfaceTexture surface, int width, int height);
            void OnSurfaceTextureUpdated(SurfaceTexture surface);
        }

        private Bitmap buffer;
        private Canvas locked;

        public TextureView(Context context) : base(context) { }
        public TextureView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextureView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextureView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public ISurfaceTextureListener SurfaceTextureListener { get; set; }
        public SurfaceTexture SurfaceTexture { get; private set; }
        public bool IsAvailable => SurfaceTexture != null;
        public bool IsOpaque { get; private set; }
        public void SetOpaque(bool opaque) { IsOpaque = opaque; }

        /// <summary>A canvas on the surface, or null while the surface is not available.</summary>
        public Canvas LockCanvas() => LockCanvas(null);
        public Canvas LockCanvas(Rect dirty)
        {
            if (buffer == null || locked != null) return null;
            locked = new Canvas(buffer);
            if (dirty != null) locked.ClipRect(dirty);
            return locked;
        }

        public void UnlockCanvasAndPost(Canvas canvas)
        {
            if (canvas != null && canvas == locked) locked = null;
            Invalidate();
        }

        /// <summary>A copy of what the surface shows, or null.</summary>
        public Bitmap GetBitmap() => buffer?.Copy(Bitmap.Config.Argb8888, true);
        public Bitmap Bitmap => GetBitmap();

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            if (SurfaceTexture == null) { if (attached) Post(MakeAvailable); return; }
            if (w <= 0 || h <= 0) return;
            var old = buffer;
            buffer = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            new Canvas(buffer).DrawBitmap(old, 0, 0, null);
            SurfaceTextureListener?.OnSurfaceTextureSizeChanged(SurfaceTexture, w, h);
        }

        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            Post(MakeAvailable);
        }

        // Android makes the surface when the view is first drawn in a window with a size
        private void MakeAvailable()
        {
            if (SurfaceTexture != null || !attached || Width <= 0 || Height <= 0) return;
            buffer = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
            SurfaceTexture = new SurfaceTexture(false);
            SurfaceTextureListener?.OnSurfaceTextureAvailable(SurfaceTexture, Width, Height);
        }

        protected override void OnDetachedFromWindow()
        {
            if (SurfaceTexture != null)
            {
                SurfaceTexture s = SurfaceTexture;
                SurfaceTexture = null;
                bool release = SurfaceTextureListener?.OnSurfaceTextureDestroyed(s) ?? true;
                buffer = null;
            }
            base.OnDetachedFromWindow();
        }

        public override void Draw(Canvas canvas)
        {
            if (buffer != null) canvas.DrawBitmap(buffer, 0, 0, null);
        }
    }
}

namespace Android.Views.Animations
{
    public class Transformation : Java.Lang.Object
    {
        public float Alpha { get; set; } = 1f;
        public Android.Graphics.Matrix Matrix { get; } = new Android.Graphics.Matrix();
        public void Clear() { Alpha = 1f; Matrix.Reset(); }
    }

    public interface IInterpolator { float GetInterpolation(float input); }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => input; }

    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => (float)(Math.Cos((input + 1) * Math.PI) / 2.0) + 0.5f;
    }

    /// <summary>An animation of a view: started by View.StartAnimation, it calls ApplyTransformation each frame (16 ms on the main looper's clock) until Duration has passed.</summary>
    public abstract class Animation : Java.Lang.Object
    {
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }
        public class AnimationStartEventArgs : EventArgs { public AnimationStartEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }

        private long startTime = -1;
        private readonly Transformation transformation = new Transformation();

        protected Animation() { }

        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public bool FillBefore { get; set; } = true;
        public IInterpolator Interpolator { get; set; } = new AccelerateDecelerateInterpolator();
        public bool HasStarted => startTime >= 0;
        public bool HasEnded { get; private set; }
        public bool IsInitialized { get; private set; }

        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight) { IsInitialized = true; }
        public virtual bool WillChangeBounds() => true;
        public virtual bool WillChangeTransformationMatrix() => true;
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }
        public virtual void Cancel() { HasEnded = true; }
        public void Reset() { startTime = -1; HasEnded = false; IsInitialized = false; }

        /// <summary>One frame at the given time; false once the animation is over.</summary>
        internal bool Step(long now)
        {
            if (HasEnded) return false;
            if (startTime < 0) { startTime = now; AnimationStart?.Invoke(this, new AnimationStartEventArgs(this)); }
            float t = Duration <= 0 ? 1f : Math.Clamp((now - startTime - StartOffset) / (float)Duration, 0f, 1f);
            if (now - startTime < StartOffset && !FillBefore) return true;
            transformation.Clear();
            ApplyTransformation(Interpolator == null ? t : Interpolator.GetInterpolation(t), transformation);
            if (t >= 1f) { HasEnded = true; return false; }
            return true;
        }

        internal void End() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Unspecified = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
    [Flags] public enum ShowFlags { None = 0, Implicit = 1, Forced = 2 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    /// <summary>The soft keyboard: there is none, so showing and hiding it do nothing.</summary>
    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        public bool IsActive => false;
        public bool ShowSoftInput(View view, ShowFlags flags) => false;
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
        public void ToggleSoftInput(ShowFlags showFlags, HideSoftInputFlags hideFlags) { }
    }
}

// namespaces the app imports without using a type of them
namespace Android.Animation { internal static class Namespace { } }
namespace Android.Gestures { internal static class Namespace { } }
