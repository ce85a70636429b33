/*
 * Shows a drawing bitmap on Android through two stacked child views: one that displays the bitmap
 * and, above it, an overlay for a path that is still buffered. The display view is an OpenGL
 * texture view on Lollipop and later, and a plain software View before that. The canvas reports
 * each changed area through RectInvalidated, and InvalidateRect unions it into dirtyRect.
 * RedrawViews runs once per animation frame, passes dirtyRect to the display view and posts itself
 * again. In the GL view, queued areas are merged on render and uploaded as a sub-image, or the
 * whole bitmap is re-uploaded when the area is large. Resizing and cropping swap in the canvas's
 * new bitmap and rebuild both child views on the UI thread.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Opengl;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class AndroidDrawLayer : AndroidProjectLayer
    {
        /// <summary>
        /// Renders the layer bitmap as a GL texture. RefreshRect only queues areas and requests a
        /// frame; the render callback drains the queue, so many refreshes between frames cost one
        /// upload.
        /// </summary>
        private class DrawBitmapViewGL : GLTextureView, IDrawBitmapView
        {
            /// <summary>
            /// The same Bitmap object the layer draws into, so pixel changes are read from it at
            /// upload time.
            /// </summary>
            private Bitmap bitmap;
            private readonly ConcurrentQueue<Rect> rects = new ConcurrentQueue<Rect>();
            /// <summary>
            /// GL texture name created in OnStart, bound on every render and deleted in OnEnd.
            /// </summary>
            private int bitmapTexture;
            private TextureRenderer textureRenderer;

            /// <summary>
            /// Native entry point that takes a raw pointer, so the unpack row-length and skip
            /// settings can read a sub-rectangle straight from the locked bitmap memory.
            /// </summary>
            [DllImport("libGLESv3", EntryPoint = "glTexSubImage2D")]
			[SuppressUnmanagedCodeSecurity]
			private static extern void glTexSubImage2D(int target, int level, int xoffset, int yoffset, int width, int height, int format, int type, IntPtr pixels);

            /// <summary>
            /// Merges every queued area into one rectangle and clips it to the bitmap. It returns
            /// null when the queue was empty (the rectangle stays 0,0,0,0) or when the union is
            /// wider than half and taller than half the bitmap. For example, on a 1000x800 bitmap a
            /// 600x500 union returns null, so the caller re-uploads everything, while a 600x100
            /// strip stays a partial upload.
            /// </summary>
            private Rect GetBitmapRectToRefresh()
            {
                Rect rectFinal = new Rect();
                Rect rect;
                while (rects.TryDequeue(out rect))
                {
                    rectFinal.Union(rect);
                }
                rectFinal.Intersect(0, 0, bitmap.Width, bitmap.Height);
                if (rectFinal.Right == 0 || rectFinal.Bottom == 0 ||
                    (rectFinal.Width() > (int)(bitmap.Width * 0.5f) && rectFinal.Height() > (int)(bitmap.Height * 0.5f)))
                {
                    return null;
                }
                return rectFinal;
            }

            /// <summary>
            /// Runs on the view's Start event. It creates the texture, uploads the whole bitmap
            /// once, sizes the renderer to the bitmap for both texture and view, then asks for the
            /// first frame.
            /// </summary>
            private void OnStart()
            {
                int[] textures = new int[1];
                GLES20.GlGenTextures(1, textures, 0);
                bitmapTexture = textures[0];
                GLES20.GlBindTexture(GLES20.GlTexture2d, bitmapTexture);
                GLUtils.TexImage2D(GLES20.GlTexture2d, 0, bitmap, 0);
                GLToolbox.InitTexParams();

                textureRenderer = new TextureRenderer();
                textureRenderer.Init();
                textureRenderer.UpdateTextureSize(bitmap.Width, bitmap.Height);
                textureRenderer.UpdateViewSize(bitmap.Width, bitmap.Height, false);

                RequestRender();
            }

            /// <summary>
            /// Copies the rectangle's rows into a tightly packed array at 4 bytes per pixel,
            /// because the ES 2 path has no unpack row length to skip the row padding. It repeats
            /// the size test from GetBitmapRectToRefresh, so null means the caller uploads the full
            /// bitmap. Example: a 20x5 rectangle gives 400 bytes, with 80 bytes copied per row.
            /// </summary>
            private unsafe byte[] GetBitmapBytes(Rect rect)
            {
                if (rect.Right == 0 || rect.Bottom == 0 ||
                    (rect.Width() > (int)(bitmap.Width * 0.5f) && rect.Height() > (int)(bitmap.Height * 0.5f)))
                {
                    return null;
                }
                int width = rect.Width();
                int height = rect.Height();
                IntPtr pixels = bitmap.LockPixels();
                byte[] bitmapBytes = new byte[width * height * 4];
                // Pinned so that its address stays fixed while rows are written through a raw
                // pointer.
                System.Runtime.InteropServices.GCHandle pinnedArray = System.Runtime.InteropServices.GCHandle.Alloc(bitmapBytes, System.Runtime.InteropServices.GCHandleType.Pinned);
                // Stride in 4-byte pixels, because RowBytes may include padding beyond Width*4.
                int srcStride = bitmap.RowBytes / 4;
                uint byteCount = (uint)(width * 4);
                int* srcPixels = (int*)pixels + srcStride * rect.Top + rect.Left;
                // Start of the row just past the last one; the loop stops when the source pointer
                // reaches it.
                int* srcOffsetRow = srcPixels + (srcStride * height);
                int* destPixels = (int*)pinnedArray.AddrOfPinnedObject();
                while (srcPixels != srcOffsetRow)
                {
                    MemoryUtility.CopyMemory((IntPtr)destPixels, (IntPtr)srcPixels, byteCount);
                    srcPixels += srcStride;
                    destPixels += width;
                }
                bitmap.UnlockPixels();
                pinnedArray.Free();
                return bitmapBytes;
            }

            /// <summary>
            /// Runs on every Render event. It uploads only the dirty region when it can, then draws
            /// the texture, logging the time of each stage.
            /// </summary>
            private void OnRender()
            {
                Stopwatch timer = Stopwatch.StartNew();
                Rect rect = GetBitmapRectToRefresh();
                timer.Stop();
                Logger.WriteLine("GetBitmapRectToRefresh: {0:0.00}ms", timer.Elapsed.TotalMilliseconds);
                timer.Restart();
                GLES20.GlBindTexture(GLES20.GlTexture2d, bitmapTexture);

                // Nothing queued, or a large area: replace the whole texture.
                if (rect == null)
                {
                    GLUtils.TexImage2D(GLES20.GlTexture2d, 0, bitmap, 0);
                }
                else if (ClientVersion == 2)
                {
                    byte[] bitmapBytes = GetBitmapBytes(rect);
                    if (bitmapBytes == null)
                    {
                        GLUtils.TexImage2D(GLES20.GlTexture2d, 0, bitmap, 0);
                    }
                    else
                    {
                        GLES20.GlTexSubImage2D(GLES20.GlTexture2d, 0, rect.Left, rect.Top, rect.Width(), rect.Height(), GLES20.GlRgba, GLES20.GlUnsignedByte, Java.Nio.ByteBuffer.Wrap(bitmapBytes));
                    }
                }
                else
                {
                    // use glTexSubImage2D with a platform call to handle RowBytes
                    GLES20.GlPixelStorei(GLES30.GlUnpackRowLength, bitmap.RowBytes / 4);
                    // The skip settings point the upload at the rectangle's top-left corner inside
                    // the full-width bitmap rows.
                    GLES20.GlPixelStorei(GLES30.GlUnpackSkipRows, rect.Top);
                    GLES20.GlPixelStorei(GLES30.GlUnpackSkipPixels, rect.Left);
                    IntPtr pixels = bitmap.LockPixels();
                    glTexSubImage2D(GLES20.GlTexture2d, 0, rect.Left, rect.Top, rect.Width(), rect.Height(), GLES20.GlRgba, GLES20.GlUnsignedByte, pixels);
                    bitmap.UnlockPixels();
                    // Reset to the defaults so later full TexImage2D uploads are not read with
                    // these offsets.
                    GLES20.GlPixelStorei(GLES30.GlUnpackRowLength, 0);
                    GLES20.GlPixelStorei(GLES30.GlUnpackSkipRows, 0);
                    GLES20.GlPixelStorei(GLES30.GlUnpackSkipPixels, 0);
                }
                Logger.WriteLine("GlTexSubImage2D: {0:0.00}ms", timer.Elapsed.TotalMilliseconds);

                timer.Restart();
                textureRenderer.RenderTexture(bitmapTexture);
                Logger.WriteLine("RenderTexture: {0:0.00}ms", timer.Elapsed.TotalMilliseconds);
            }

            /// <summary>
            /// Runs on the End event. The null check covers a renderer that was never created.
            /// </summary>
            private void OnEnd()
            {
                textureRenderer?.Dispose();
                GLES20.GlDeleteTextures(1, new int[] { bitmapTexture }, 0);
            }

            /// <summary>
            /// Sizes the view to the bitmap and connects the GL lifecycle events to the methods
            /// above.
            /// </summary>
            public DrawBitmapViewGL(Bitmap bitmap, Context context) : base(context)
            {
                this.bitmap = bitmap;
                Right = bitmap.Width;
                Bottom = bitmap.Height;
                LayoutParameters = new ViewGroup.LayoutParams(bitmap.Width, bitmap.Height);
                Start += (sender, e) => OnStart();
                Render += (sender, e) => OnRender();
                End += (sender, e) => OnEnd();
            }

            public void RefreshRect(int l, int t, int r, int b)
            {
                rects.Enqueue(new Rect(l, t, r, b));
                RequestRender();
            }
        }

        /// <summary>
        /// Software display for versions before Lollipop. OnDraw always paints the whole bitmap,
        /// and RefreshRect only marks the area for repaint.
        /// </summary>
        private class LegacyDrawBitmapView : View, IDrawBitmapView
        {
            private Bitmap bitmap;

            protected override void OnDraw(Canvas canvas)
            {
                canvas.DrawBitmap(bitmap, 0, 0, null);
            }

            public LegacyDrawBitmapView(Bitmap bitmap, Context context) : base(context)
            {
                this.bitmap = bitmap;
                Right = bitmap.Width;
                Bottom = bitmap.Height;
                LayoutParameters = new ViewGroup.LayoutParams(bitmap.Width, bitmap.Height);
            }

            public void RefreshRect(int l, int t, int r, int b)
            {
                Invalidate(l, t, r, b);
            }
        }

        /// <summary>
        /// Overlay added above the display view. While the canvas holds a buffered path, it draws
        /// that path with the canvas's paint, so a stroke shows before it reaches the bitmap.
        /// </summary>
        private class BufferedView : View
        {
            private readonly AndroidDrawLayer layer;
            public BufferedView(Context context, AndroidDrawLayer layer) : base(context)
            {
                this.layer = layer;
            }
            protected override void OnDraw(Canvas canvas)
            {
                base.OnDraw(canvas);
                if (layer.drawManager.Canvas.PathIsBuffered)
                {
                    AndroidDrawCanvas drawCanvas = layer.drawManager.Canvas as AndroidDrawCanvas;
                    canvas.DrawPath(drawCanvas.path, drawCanvas.painter);
                }
            }
        }

        private interface IDrawBitmapView
        {
            void RefreshRect(int l, int t, int r, int b);
        }

        /// <summary>
        /// Union of invalidated areas since the last flush, in layer pixels. InvalidateRect fills
        /// it and RedrawViews clears it.
        /// </summary>
        private readonly Rect dirtyRect = new Rect();
        private readonly Rect intersection = new Rect();
        private Bitmap bitmap;
        private DrawManager drawManager;
        private IDrawBitmapView drawView;
        private BufferedView bufferedView;
        /// <summary>
        /// Wraps RedrawViews so that it can be posted again for each animation frame.
        /// </summary>
        private Java.Lang.IRunnable runner;

        /// <summary>
        /// One frame of the redraw loop. The loop ends, without posting again, when the native view
        /// is gone or the view is Gone. While a path is buffered, dirtyRect is kept and only
        /// flushed once buffering ends. An exception before PostOnAnimation is logged and also ends
        /// the loop.
        /// </summary>
        void RedrawViews()
        {
            try
            {
                if (Handle == IntPtr.Zero || Visibility == Android.Views.ViewStates.Gone)
                {
                    return;
                }
                else if (!dirtyRect.IsEmpty && !Canvas.PathIsBuffered)
                {
                    drawView.RefreshRect(dirtyRect.Left, dirtyRect.Top, dirtyRect.Right, dirtyRect.Bottom);
                    dirtyRect.SetEmpty();
                }
                PostOnAnimation(runner);
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error redrawing draw view: {0}", ex);
            }
        }

        /// <summary>
        /// Handler for the canvas's RectInvalidated event. It ignores areas under one pixel wide or
        /// high and areas fully outside the layer, and truncates the rest to integers. Example:
        /// x=2.7, y=-4, w=3.6, h=10 unions (2,-4,6,6) unclipped; the GL view clips later.
        /// </summary>
        private void InvalidateRect(IDrawCanvas canvas, float x, float y, float w, float h)
        {
            if (w < 1 || h < 1 || x + w < 0 || y + h < 0 || x >= Width || y >= Height)
            {
                return;
            }
            dirtyRect.Union((int)x, (int)y, (int)(x + w), (int)(y + h));
            // Right and bottom are rounded up so the partial pixels at the path's edge are
            // repainted.
            if (canvas.PathIsBuffered)
            {
                AndroidDrawCanvas drawCanvas = canvas as AndroidDrawCanvas;
                bufferedView.Invalidate((int)drawCanvas.pathBounds.Left, (int)drawCanvas.pathBounds.Top, (int)Math.Ceiling(drawCanvas.pathBounds.Right), (int)Math.Ceiling(drawCanvas.pathBounds.Bottom));
            }
        }

        /// <summary>
        /// Replaces the display view with the one matching the API level, built over the current
        /// bitmap. Only Initialize starts the redraw loop; resize and crop pass false. The overlay
        /// is recreated and added last so it sits on top.
        /// </summary>
        private void CreateDrawView(int width, int height, bool startRedrawLoop)
        {
            if (drawView != null)
            {
                RemoveView(drawView as View);
                drawView = null;
            }
            if ((int)Android.OS.Build.VERSION.SdkInt < (int)Android.OS.BuildVersionCodes.Lollipop)
            {
                drawView = new LegacyDrawBitmapView(bitmap, Context);
            }
            else
            {
                drawView = new DrawBitmapViewGL(bitmap, Context);
            }

            AddView(drawView as View);
            RequestLayout();
            if (startRedrawLoop)
            {
                RedrawViews();
            }

            if (bufferedView != null)
            {
                RemoveView(bufferedView);
            }
            bufferedView = new BufferedView(Context, this);
            bufferedView.Left = bufferedView.Top = 0;
            bufferedView.Right = width;
            bufferedView.Bottom = height;
            AddView(bufferedView);
        }

        /// <summary>
        /// Requests layout and a full-bitmap refresh of the display view, and invalidates every
        /// other child, which is the overlay.
        /// </summary>
        public void RedrawEverything()
        {
            RequestLayout();
            for (int i = 0; i < ChildCount; i++)
            {
                View child = GetChildAt(i);
                IDrawBitmapView childDrawView = child as IDrawBitmapView;
                if (childDrawView == null)
                {
                    child.Invalidate();
                }
                else
                {
                    childDrawView.RefreshRect(0, 0, bitmap.Width, bitmap.Height);
                }
            }
        }

        /// <summary>
        /// Redraws everything once attached, then looks up the parent chain for the nearest
        /// UIScrollView.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            base.OnAttachedToWindow();
            RedrawEverything();

            // if the parent is a scroll view with a double tap gesture recognizer, make our tap gesture require the
            //  double tap to fail
            for (IViewParent parent = Parent; parent != null; parent = parent.Parent)
            {
                UIScrollView scrollView = parent as UIScrollView;
                if (scrollView != null)
                {
                    DrawManager.TapGesture.RequireGestureRecognizerToFail = scrollView.DoubleTapGesture;
                    break;
                }
            }
        }

        /// <summary>
        /// Creates an ARGB_8888 bitmap at the layout size and the runnable, then builds the views
        /// and starts the loop.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            int width = LayoutParameters.Width;
            int height = LayoutParameters.Height;
            this.bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            this.LayoutParameters = new ViewGroup.LayoutParams(width, height);
            runner = new Java.Lang.Runnable(() =>
            {
                RedrawViews();
            });
            CreateDrawView(width, height, true);
        }

        /// <summary>
        /// Points the tap, pan and long-press gestures at this view for touch handling.
        /// </summary>
        protected override void OnActivated()
        {
            Android.Views.View view = this;
            DrawManager.LongPressGesture.PlatformSpecificView = DrawManager.PanGesture.PlatformSpecificView = DrawManager.TapGesture.PlatformSpecificView = view;
        }

        /// <summary>
        /// Passes the display scale to the same three gestures.
        /// </summary>
        protected override void OnScaleChanged(float scale)
        {
            DrawManager.LongPressGesture.PlatformSpecificViewScale = DrawManager.TapGesture.PlatformSpecificViewScale = DrawManager.PanGesture.PlatformSpecificViewScale = scale;
        }

        /// <summary>
        /// Returns false without handling the event when the draw manager is using another layer's
        /// canvas. Otherwise it feeds tap, pan and long-press in that order and always consumes the
        /// event.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // only draw if the draw manager is using this canvas
            if (this.Canvas != drawManager.Canvas)
            {
                return false;
            }
            base.DispatchTouchEvent(e);
            this.ProcessMotionEvent(drawManager.TapGesture, e);
            this.ProcessMotionEvent(drawManager.PanGesture, e);
            this.ProcessMotionEvent(drawManager.LongPressGesture, e);
            return true;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="uniqueId">Unique id</param>
        /// <param name="drawManager">Draw manager</param>
        /// <param name="width">Width in pixels</param>
        /// <param name="height">Height in pixels</param>
        /// <param name="context">Android context</param>
        public AndroidDrawLayer(string uniqueId, DrawManager drawManager, int width, int height, Context context) : base(uniqueId, width, height, context)
        {
            this.drawManager = drawManager;
            // The canvas wraps the bitmap created in Initialize.
            Canvas = new AndroidDrawCanvas(bitmap);
            Canvas.UniqueId = UniqueId;
            Canvas.RectInvalidated += new CanvasRectInvalidatedDelegate(InvalidateRect);
        }

        /// <summary>
        /// Resize to new size
        /// </summary>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        public override void ResizeTo(int width, int height)
        {
            // Resizing the canvas replaces its bitmap. The new one is taken here, and the views
            // are rebuilt on the UI thread because the old display view still holds the old
            // bitmap.
            base.ResizeTo(width, height);
            Canvas.ResizeTo(width, height);
            bitmap = Canvas.Bitmap;
            UIUtility.RunOnUIThreadWithDelay(0, () =>
            {
                CreateDrawView(width, height, false);
                RedrawEverything();
            });
        }

        /// <summary>
        /// Get the bitmap
        /// </summary>
        public Bitmap Bitmap { get { return bitmap; } }

        /// <summary>
        /// Get the draw manager
        /// </summary>
        public DrawManager DrawManager { get { return drawManager; } }

        /// <summary>
        /// Draw this layer on a canvas
        /// </summary>
        /// <param name="c">Canvas</param>
        public override void RenderTo(Canvas c, bool scale)
        {
            // With scale, the whole layer is stretched to fill the target canvas; without it, the
            // bitmap is drawn 1:1 at the origin.
            if (scale)
            {
                Rect src = new Rect(0, 0, Width, Height);
                Rect dest = new Rect(0, 0, c.Width, c.Height);
                c.DrawBitmap(bitmap, src, dest, null);
            }
            else
            {
                c.DrawBitmap(bitmap, 0, 0, null);
            }
        }

        /// <summary>
        /// Crop to a new size. This retains the area of what you are cropping to, pushing stuff outside the crop
        ///  rectangle into oblivion.
        /// </summary>
        /// <param name="rect">Rectangle to crop to</param>
        /// <param name="rotateDegrees">Rotate x degrees first (before flipping)</param>
        /// <param name="flipHorizontal">True to flip the contents horizontally, false otherwise. Applied after rotating.</param>
        /// <param name="flipVertical">True to flip the contents vertically, false otherwise. Applied after rotating.</param>
        public override void CropTo(RectF rect, int rotateDegrees, bool flipHorizontal, bool flipVertical)
        {
            base.CropTo(rect, rotateDegrees, flipHorizontal, flipVertical);
            Canvas.CropTo(new DigitalRubyShared.RectangleF(rect.Left, rect.Top, rect.Width(), rect.Height()), rotateDegrees, flipHorizontal, flipVertical);
            // The crop also replaces the canvas bitmap, so the views are rebuilt the same way as
            // in ResizeTo, at the current layout parameter size.
            bitmap = Canvas.Bitmap;

            UIUtility.RunOnUIThreadWithDelay(0, () =>
            {
                CreateDrawView(LayoutParameters.Width, LayoutParameters.Height, false);
                RedrawEverything();
            });
        }

        /// <summary>
        /// Convert to project layer
        /// </summary>
        /// <returns>Layer</returns>
        public override DigitalRubyShared.YouDoodle.Layer ToProjectLayer()
        {
            // Stores the current bitmap in a new DrawLayer, then copies the shared layer
            // properties into it.
            DrawLayer layer = new DrawLayer();
            AndroidImageLayer.SetBitmapForProjectLayer(bitmap, layer);
            PopulateProjectLayer(layer);
            return layer;
        }

        /// <summary>
        /// Drawing canvas
        /// </summary>
        public AndroidDrawCanvas Canvas { get; private set; }
    }
}
