/*
 * Abstract Android view group that stands for one layer of a drawing project. It is sized by an
 * explicit pixel width and height, and its frame is pinned to the origin. A subclass supplies
 * ToProjectLayer and can fill a Layer through PopulateProjectLayer with the id, position, size and
 * scale read from the view. Resize and crop requests run through UIUtility's UI-thread helper,
 * then invalidate and re-layout the view. Color sampling renders through RenderTo, so a subclass
 * that overrides RenderTo also changes what GetColorAtPoint reports.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Views;

using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public abstract class AndroidProjectLayer : ViewGroup
    {
        public abstract Layer ToProjectLayer();

        /// <summary>
        /// Sets both the layout parameters and the view frame, so Width and Height, which come from
        /// the frame, reflect the new size at once. The frame always starts at 0,0: for 800 by 600
        /// it becomes Left 0, Top 0, Right 800, Bottom 600.
        /// </summary>
        private void UpdateSize(int width, int height)
        {
            if (LayoutParameters == null)
            {
                LayoutParameters = new ViewGroup.LayoutParams(width, height);
            }
            else
            {
                LayoutParameters.Width = width;
                LayoutParameters.Height = height;
            }

            Left = Top = 0;
            Right = width;
            Bottom = height;
        }

        public AndroidProjectLayer(string uniqueId, int width, int height, Context context) : base(context)
        {
            // A null id is replaced by a new GUID in "N" format, which is 32 hex digits with no
            // dashes. The size is set before Initialize, which subclasses may override.
            UniqueId = uniqueId ?? Guid.NewGuid().ToString("N");
            UpdateSize(width, height);
            Initialize();
        }

        /// <summary>
        /// Render the current layer to a canvas.
        /// </summary>
        /// <param name="c">Canvas</param>
        /// <param name="scale">True to render scaled and false if not</param>
        public virtual void RenderTo(Canvas c, bool scale)
        {
            // The default just draws the view hierarchy and ignores scale, leaving scaled
            // rendering to overrides.
            Draw(c);
        }

        public virtual void ResizeTo(int width, int height)
        {
            UIUtility.RunOnUIThreadWithDelay(0, () =>
            {
                // Invalidate and RequestLayout follow the size change so the view redraws and its
                // children are laid out again at the new bounds.
                UpdateSize(width, height);
                Invalidate();
                RequestLayout();
            });
        }

        public virtual void CropTo(RectF rect, int rotateDegrees, bool flipHorizontal, bool flipVertical)
        {
            UIUtility.RunOnUIThreadWithDelay(0, () =>
            {
                // Only the size of the mapped rectangle from the crop callback is used here, and
                // it is truncated to int. A mapped rectangle 99.7 wide gives a layer 99 pixels
                // wide.
                CropView.Crop(Width, Height, rect, rotateDegrees, flipHorizontal, flipVertical, 1.0f, 1.0f, (cropRect, mappedRect, matrix) =>
                {
                    UpdateSize((int)mappedRect.Width(), (int)mappedRect.Height());
                });
                Invalidate();
                RequestLayout();
            });
        }

        public void Activate()
        {
            // Public entry point for the OnActivated hook, which does nothing unless overridden.
            OnActivated();
        }

        public string UniqueId { get; set; }
        protected virtual void OnActivated()
        {
        }
        protected virtual void OnScaleChanged(float scale)
        {
        }
        internal void ScaleChanged(float scale)
        {
            OnScaleChanged(scale);
        }
        protected void PopulateProjectLayer(Layer l)
        {
            // An empty string stands in for a null id, since UniqueId has a public setter and may
            // have been cleared after construction.
            l.UniqueId = UniqueId ?? string.Empty;
            l.X = Left;
            l.Y = Top;
            l.Width = Width;
            l.Height = Height;
            l.ScaleX = ScaleX;
            l.ScaleY = ScaleY;
        }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Each child is laid out at the frame it already has, so children keep their own
            // positions. The bounds passed to OnLayout are not used.
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                child.Layout(child.Left, child.Top, child.Right, child.Bottom);
            }
            Invalidate();
        }
        protected virtual void Initialize()
        {
            SetBackgroundColor(Color.Transparent);
        }
        public virtual bool GetColorAtPoint(int x, int y, out DigitalRubyShared.Color c)
        {
            // Renders into a 1 by 1 ARGB bitmap, shifted so that point (x, y) lands on pixel 0,0.
            // For point (10, 20) the canvas translates by (-10, -20), and the clip keeps drawing
            // to that single pixel. The method returns true for any point, including points
            // outside the layer.
            Bitmap bitmap = Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(bitmap);
            canvas.ClipRect(0.0f, 0.0f, 1.0f, 1.0f, Region.Op.Intersect);
            canvas.Translate(-x, -y);
            RenderTo(canvas, false);
            var pixel = bitmap.GetPixel(0, 0);
            // The packed ARGB pixel is split into components and passed in red, green, blue, alpha
            // order to the shared Color type.
            c = new DigitalRubyShared.Color((byte)Color.GetRedComponent(pixel), (byte)Color.GetGreenComponent(pixel), (byte)Color.GetBlueComponent(pixel),
                (byte)Color.GetAlphaComponent(pixel));
            return true;
        }

        /// <summary>
        /// The remaining constructors are private. They only set 512 by 512 layout parameters and
        /// call Initialize, without setting the frame or UniqueId.
        /// </summary>
        private AndroidProjectLayer(Context context) : base(context)
        {
            LayoutParameters = new ViewGroup.LayoutParams(512, 512);
            Initialize();
        }
        private AndroidProjectLayer(Context context, Android.Util.IAttributeSet attr) : base(context, attr)
        {
            LayoutParameters = new ViewGroup.LayoutParams(512, 512);
            Initialize();
        }
        private AndroidProjectLayer(Context context, Android.Util.IAttributeSet attr, int defStyle) : base(context, attr, defStyle)
        {
            LayoutParameters = new ViewGroup.LayoutParams(512, 512);
            Initialize();
        }
        private AndroidProjectLayer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            LayoutParameters = new ViewGroup.LayoutParams(512, 512);
            Initialize();
        }
    }
}
