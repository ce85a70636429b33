// Stands in for smaller parts of Android.Views: KeyEvent, TextureView (a bitmap the app draws into), Animations (an Animation run
// frame by frame on the main looper) and InputMethods (the soft keyboard, of which there is none).
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class KeyEvent : Java.Lang.Object { }

    /// <summary>A view whose surface is a bitmap of its size: LockCanvas draws into it, Draw shows it. The listener hears when it is available (attached with a size), resized and destroyed (detached).</summary>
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

        public ISurfaceTextureListener SurfaceTextureListener { get; set; }
        public SurfaceTexture SurfaceTexture { get; private set; }
        public void SetOpaque(bool opaque) { }

        /// <summary>A canvas on the surface, or null while the surface is not available.</summary>
        public Canvas LockCanvas() => LockCanvas(null);
        public Canvas LockCanvas(Rect dirty)
        {
            if (buffer == null || locked != null) return null;
            locked = new Canvas(buffer);
            if (dirty != null) locked.ClipRect(dirty);
            return locked;
        }

        public void UnlockCanvasAndPost(Canvas canvas) { if (canvas == locked) locked = null; }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            if (SurfaceTexture == null) { if (attached) Post(MakeAvailable); return; }
            if (w <= 0 || h <= 0) return;
            Bitmap old = buffer;
            buffer = Bitmap.CreateBitmap(w, h, Bitmap.Config.Argb8888);
            new Canvas(buffer).DrawBitmap(old, 0, 0, null);
            SurfaceTextureListener?.OnSurfaceTextureSizeChanged(SurfaceTexture, w, h);
        }

        protected override void OnAttachedToWindow() { base.OnAttachedToWindow(); Post(MakeAvailable); }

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
            SurfaceTexture s = SurfaceTexture;
            SurfaceTexture = null;
            buffer = null;
            if (s != null) SurfaceTextureListener?.OnSurfaceTextureDestroyed(s);
            base.OnDetachedFromWindow();
        }

        public override void Draw(Canvas canvas) { if (buffer != null) canvas.DrawBitmap(buffer, 0, 0, null); }
    }
}

namespace Android.Views.Animations
{
    public class Transformation : Java.Lang.Object { }

    /// <summary>Started by View.StartAnimation: ApplyTransformation is called each frame (every 16 ms of the main looper's clock), with the
    /// time eased in and out, until Duration has passed; then AnimationEnd.</summary>
    public abstract class Animation : Java.Lang.Object
    {
        public class AnimationEndEventArgs : EventArgs { public AnimationEndEventArgs(Animation a) { Animation = a; } public Animation Animation { get; } }

        private long startTime = -1;
        private bool ended;

        public long Duration { get; set; }
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public virtual void Initialize(int width, int height, int parentWidth, int parentHeight) { }
        public virtual bool WillChangeBounds() => true;
        protected virtual void ApplyTransformation(float interpolatedTime, Transformation t) { }

        internal void Reset() { startTime = -1; ended = false; }

        /// <summary>One frame; false once the animation is over.</summary>
        internal bool Step(long now)
        {
            if (ended) return false;
            if (startTime < 0) startTime = now;
            float t = Duration <= 0 ? 1f : Math.Clamp((now - startTime) / (float)Duration, 0f, 1f);
            ApplyTransformation((float)(Math.Cos((t + 1) * Math.PI) / 2.0) + 0.5f, new Transformation());
            ended = t >= 1f;
            return !ended;
        }

        internal void End() => AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6, Previous = 7 }
    [Flags] public enum ShowFlags { None = 0, Implicit = 1, Forced = 2 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }

    /// <summary>The soft keyboard: there is none, so showing and hiding it do nothing.</summary>
    public sealed class InputMethodManager : Java.Lang.Object
    {
        internal InputMethodManager() { }
        public bool ShowSoftInput(View view, ShowFlags flags) => false;
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => false;
    }
}

// namespaces the app imports without using a type of them
namespace Android.Animation { internal static class Namespace { } }
namespace Android.Gestures { internal static class Namespace { } }
