/*
 * Implements the shared drawing-canvas interface on Android by drawing through a Canvas, usually
 * over an owned Bitmap. Strokes build up in one shared Path: each segment call works out the
 * path's padded bounds, draws the whole path unless PathIsBuffered is set, raises RectInvalidated
 * for that area and adds it to changeBounds. EndPath or Flush then raises RectChanged once with
 * the combined area and clears the path. Bitmap, mask and view compositing go through the same
 * Invalidate bookkeeping. LockBytes and UnlockBytes must be called in pairs. Resize and crop
 * replace the bitmap and rebuild the canvas.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.OS;
using Android.Net;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.IO;
using Java.Nio;
using Java.Nio.Channels;
using Java.Util;
using Math = System.Math;
using Stream = System.IO.Stream;

using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class AndroidDrawCanvas : IDrawCanvas
    {
        /// <summary>
        /// Anti-aliased, bitmap-filtering paint; CommonInit sets its transfer mode to Src.
        /// </summary>
        private readonly Paint copyPainter = new Paint(PaintFlags.AntiAlias | PaintFlags.FilterBitmap);

        /// <summary>
        /// The stroke or shape being built; every Add* call stacks onto it until it is reset.
        /// </summary>
        internal readonly Path path = new Path();
        /// <summary>
        /// Bounds of the path from the last UpdatePath, padded by the stroke width and clipped to
        /// bounds; PathCopy sizes its copy from this value.
        /// </summary>
        internal readonly RectF pathBounds = new RectF();
        /// <summary>
        /// Union of every area drawn since the last FinishOperation; an empty rectangle means
        /// nothing is pending for RectChanged.
        /// </summary>
        private readonly RectF changeBounds = new RectF();

        /// <summary>
        /// Paint used by every drawing call; the Painter property only accepts this type.
        /// </summary>
        internal AndroidDrawCanvasPainter painter;

        private Bitmap bitmap;
        /// <summary>
        /// Number of LockBytes calls not yet matched by UnlockBytes.
        /// </summary>
        private int bitmapLockCount;
        private Canvas canvas;
        /// <summary>
        /// The whole drawable area, used to clip dirty rectangles.
        /// </summary>
        private RectF bounds;

        /// <summary>
        /// Runs after the constructors set bitmap and canvas. Bounds come from the canvas size only
        /// when there is no bitmap. A read-only bitmap canvas gets its bounds from the bitmap,
        /// because its canvas is null.
        /// </summary>
        private void CommonInit()
        {
            this.bounds = (this.bitmap == null ? new RectF(0, 0, this.canvas.Width, this.canvas.Height) : new RectF(0, 0, this.bitmap.Width, this.bitmap.Height));
            this.copyPainter.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Src));
            this.painter = new AndroidDrawCanvasPainter();
        }

        /// <summary>
        /// Reports all pending changes in one RectChanged event, then clears them so the next
        /// operation starts empty. The path is always reset, even when nothing changed.
        /// </summary>
        private void FinishOperation()
        {
            if (!changeBounds.IsEmpty)
            {
                RectChanged?.Invoke(this, changeBounds.Left, changeBounds.Top, changeBounds.Width(), changeBounds.Height());
                changeBounds.SetEmpty();
            }
            ResetPath();
        }

        /// <summary>
        /// Bounds are exact (ComputeBounds with true). A path holding only a MoveTo has zero-size
        /// bounds, so nothing is drawn. Mid-stroke calls return early; a finishing call still falls
        /// through to FinishOperation.
        /// </summary>
        private void UpdatePath(bool finishOperation)
        {
            this.path.ComputeBounds(this.pathBounds, true);
            if (pathBounds.Width() == 0.0f && pathBounds.Height() == 0.0f)
            {
                if (!finishOperation)
                {
                    return;
                }

                // else let the rest of the code pass through so we can finish the operation
            }
            else
            {
                // A negative inset grows the rectangle by the full stroke width on every side. For
                // example, bounds 10,10–20,20 with stroke 4 become 6,6–24,24.
                pathBounds.Inset(-painter.StrokeWidth, -painter.StrokeWidth);
                if (!PathIsBuffered)
                {
                    // The whole path so far is stroked again on every segment call, not just the
                    // newest segment.
                    this.canvas.DrawPath(this.path, this.painter);
                    this.changeBounds.Union(this.pathBounds);
                    this.changeBounds.Intersect(this.bounds);
                }
                this.pathBounds.Intersect(this.bounds);
                // Invalidation is raised even when the path is buffered, so the view can repaint a
                // stroke it draws itself.
                this.RectInvalidated?.Invoke(this, pathBounds.Left, pathBounds.Top, pathBounds.Width(), pathBounds.Height());
            }
            if (finishOperation)
            {
                FinishOperation();
            }
        }

        /// <summary>
        /// Wraps an existing canvas with no bitmap. For this instance GetColorAtPoint returns false
        /// and LockBytes returns zero.
        /// </summary>
        public AndroidDrawCanvas(Canvas canvas)
        {
            this.canvas = canvas;
            CommonInit();
        }

        public AndroidDrawCanvas(Bitmap bitmap) : this(bitmap, false)
        {
        }

        /// <summary>
        /// With readOnlyCanvas set, no canvas is created. The instance can still serve as a bitmap
        /// source, for example for another canvas's DrawCanvas or for GetColorAtPoint.
        /// </summary>
        public AndroidDrawCanvas(Bitmap bitmap, bool readOnlyCanvas)
        {
            this.bitmap = bitmap;
            if (!readOnlyCanvas)
            {
                this.canvas = new Canvas(this.bitmap);
            }
            CommonInit();
        }

        /// <summary>
        /// Creates and owns a new 32-bit ARGB bitmap of the given size.
        /// </summary>
        public AndroidDrawCanvas(int width, int height)
        {
            this.bitmap = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            this.canvas = new Canvas(this.bitmap);
            CommonInit();
        }

        // IDrawCanvas BEGIN

        public void Invalidate()
        {
            this.Invalidate(0, 0, this.Width, this.Height);
        }

        /// <summary>
        /// Adds the area to changeBounds, clipped, for the next RectChanged. The RectInvalidated
        /// event still gets the unclipped rectangle.
        /// </summary>
        public void Invalidate(int x, int y, int w, int h)
        {
            this.changeBounds.Union(x, y, x + w, y + h);
            this.changeBounds.Intersect(this.bounds);
            this.RectInvalidated?.Invoke(this, x, y, w, h);
        }

        public void Flush()
        {
            // Raises RectChanged for any pending changes and clears the current path.
            this.FinishOperation();
        }

        /// <summary>
        /// Burns each RotateScaleMoveView's content view into this canvas, mapping it from screen
        /// space into bitmap pixel space. Entries of any other type, or with no content view, are
        /// skipped.
        /// </summary>
        public void DrawViews(IEnumerable<object> views, object scrollView)
        {
            UIScrollView sview = scrollView as UIScrollView;

            foreach (object obj in views)
            {
                RotateScaleMoveView view = obj as RotateScaleMoveView;
                if (view?.ContentView == null)
                {
                    continue;
                }

                bool swapBuffers = false;
                IBurnable burnableView = view.ContentView as IBurnable;
                // Undoes the scroll view's zoom, so a zoom of 2 gives a scale of 0.5 when going
                // from screen pixels to bitmap pixels.
                float viewScale = 1.0f / (sview?.ZoomScale ?? 1.0f);
                float viewOffsetX = (view.TransformUsesContentView ? 0.0f : view.ContentView.TranslationX);
                float viewOffsetY = (view.TransformUsesContentView ? 0.0f : view.ContentView.TranslationY);
                // The view's on-screen offset, corrected for the scroll view's position and
                // content scroll. The content view's own translation is added only when the view's
                // transform is not already applied to the content view.
                float x = view.TranslationX + (sview?.Left ?? 0) - (sview?.ContentView?.TranslationX ?? 0.0f) + viewOffsetX;
                float y = (view.TranslationY + (sview?.Top ?? 0) - (sview?.ContentView?.TranslationY ?? 0.0f) + viewOffsetY);

                Matrix save = new Matrix();
                save.PreScale(viewScale, viewScale); // scale down the view since we are translating from 'this' pixel bitmap space to 'that' pixel bitmap space (pixel space ratio)
                save.PreTranslate(x, y); // translate to where to draw
                // Pre-operations run on points in reverse order: shift to the view centre, scale,
                // rotate, shift back. With a width of 200 and zoom 2, hw is 100, so hw*0.5*r is
                // 100, which is half the width before the outer scale.
                if (!view.TransformUsesContentView)
                {
                    float r = sview?.ZoomScale ?? 1.0f;
                    float hw = (view.ContentView.Width * viewScale);
                    float hh = (view.ContentView.Height * viewScale);
                    save.PreTranslate(hw * 0.5f * r, hh * 0.5f * r);
                    Camera camera = new Camera();
                    Matrix cameraMat = new Matrix();
                    // The Z rotation is negated when passed to the 3D camera.
                    camera.Rotate(view.ContentView.RotationX, view.ContentView.RotationY, -view.ContentView.Rotation);
                    camera.GetMatrix(cameraMat);
                    save.PreConcat(cameraMat);
                    save.PreScale(view.ContentView.ScaleX, view.ContentView.ScaleY);
                    save.PreTranslate(hw * -0.5f * r, hh * -0.5f * r);
                    // A rotation about X or Y adds perspective, so the mapped rectangle is not
                    // used for the dirty area.
                    swapBuffers = (view.ContentView.RotationX != 0.0f || view.ContentView.RotationY != 0.0f);
                }

                // draw to the canvas
                this.canvas.Save();
                this.canvas.Matrix = save;
                if (burnableView != null)
                {
                    // Burning is switched on only while the view draws itself into the bitmap. The
                    // finally block switches it off and restores the canvas matrix even if Draw
                    // throws.
                    burnableView.Burning = true;
                }

                try
                {
                    view.ContentView.Draw(this.canvas);
                }
                finally
                {
                    if (burnableView != null)
                    {
                        burnableView.Burning = false;
                    }
                    this.canvas.Matrix = new Matrix();
                    this.canvas.Restore();
                }

                // mark canvas as changed
                RectF transformBounds;
                if (swapBuffers)
                {
                    // for this case, just mark the whole canvas
                    transformBounds = new RectF(this.bounds);
                }
                else
                {
                    // MapRect gives the axis-aligned box around the transformed view. It is padded
                    // by 10 pixels on each side before being clipped to the canvas.
                    transformBounds = new RectF(0.0f, 0.0f, view.ContentView.Width, view.ContentView.Height);
                    save.MapRect(transformBounds);
                    transformBounds.Inset(-10.0f, -10.0f);
                    transformBounds.Intersect(this.bounds);
                }
                this.Invalidate((int)transformBounds.Left, (int)transformBounds.Top, (int)Math.Ceiling(transformBounds.Width()), (int)Math.Ceiling(transformBounds.Height()));
            }

            // One FinishOperation for the whole batch, so all views are reported in a single
            // RectChanged.
            this.FinishOperation();
        }

        /// <summary>
        /// Only another AndroidDrawCanvas can be the source. The source rectangle is rounded to
        /// whole pixels, and the float destination lets DrawBitmap scale the image. The current
        /// painter's settings apply.
        /// </summary>
        public void DrawCanvas(IDrawCanvas canvas, DigitalRubyShared.RectangleF sourceRect, DigitalRubyShared.RectangleF destRect)
        {
            AndroidDrawCanvas other = canvas as AndroidDrawCanvas;
            if (other == null)
            {
                throw new InvalidOperationException("Must pass in an AndroidDrawCanvas");
            }

            Android.Graphics.Rect src = new Android.Graphics.Rect((int)Math.Round(sourceRect.Left), (int)Math.Round(sourceRect.Top), (int)Math.Round(sourceRect.Right), (int)Math.Round(sourceRect.Bottom));
            RectF dest = new RectF(destRect.Left, destRect.Top, destRect.Right, destRect.Bottom);
            this.canvas.DrawBitmap(other.bitmap, src, dest, this.painter);
            this.Invalidate((int)destRect.Left, (int)destRect.Top, (int)Math.Ceiling(destRect.Width), (int)Math.Ceiling(destRect.Height));
        }

        /// <summary>
        /// With no mask, the whole other bitmap is drawn at the position cut to whole pixels.
        /// </summary>
        public void DrawCanvas(IDrawCanvas canvas, IAlphaMask mask, float x, float y)
        {
            AndroidDrawCanvas other = canvas as AndroidDrawCanvas;
            if (other == null)
            {
                throw new InvalidOperationException("Must pass in an AndroidDrawCanvas");
            }
            AlphaMaskImplementation alpha = mask as AlphaMaskImplementation;
            if (mask == null)
            {
                this.canvas.DrawBitmap(other.bitmap, (int)x, (int)y, this.painter);
                this.Invalidate((int)x, (int)y, other.Width, other.Height);
                return;
            }

            Shader shader = this.painter.Shader;
            // The painter's shader is swapped for one that samples the other bitmap, clamped at
            // its edges. The mask bitmap is then drawn with that paint, and the old shader is put
            // back so later strokes are unaffected.
            this.painter.SetShader(new BitmapShader(other.bitmap, Shader.TileMode.Clamp, Shader.TileMode.Clamp));
            this.canvas.DrawBitmap(alpha.bitmap, x, y, this.painter);
            this.painter.SetShader(shader);
            this.Invalidate((int)x, (int)y, alpha.Width, alpha.Height);
        }

        /// <summary>
        /// A null mask draws nothing and invalidates nothing.
        /// </summary>
        public void DrawMask(IAlphaMask mask, float x, float y, DigitalRubyShared.Rectangle? clipRect)
        {
            if (mask == null)
            {
                return;
            }

            if (clipRect == null)
            {
                this.canvas.DrawBitmap((mask.NativeObject as Bitmap), x, y, this.painter);
                this.Invalidate((int)x, (int)y, mask.Width, mask.Height);
            }
            else
            {
                // The clip sits inside Save/Restore so it does not last past this call. Only the
                // clip rectangle is invalidated.
                this.canvas.Save();
                this.canvas.ClipRect(new Android.Graphics.Rect(clipRect.Value.Left, clipRect.Value.Top, clipRect.Value.Right, clipRect.Value.Bottom));
                this.canvas.DrawBitmap((mask.NativeObject as Bitmap), x, y, this.painter);
                this.canvas.Restore();
                this.Invalidate(clipRect.Value.X, clipRect.Value.Y, clipRect.Value.Width, clipRect.Value.Height);
            }
        }

        /// <summary>
        /// Skips null masks and empty destinations; the static helper scales the mask to fit
        /// destRect.
        /// </summary>
        public void DrawMask(IAlphaMask mask, DigitalRubyShared.RectangleF destRect)
        {
            if (mask == null || destRect.IsEmpty)
            {
                return;
            }
            AndroidDrawCanvas.DrawMask(this.canvas, mask.NativeObject as Bitmap, painter, mask.Width, mask.Height, destRect);
            this.Invalidate((int)destRect.X, (int)destRect.Y, (int)Math.Ceiling(destRect.Width), (int)Math.Ceiling(destRect.Height));
        }

        /// <summary>
        /// With flush, pending changes are cleared first, so the RectChanged raised by UpdatePath
        /// covers only this circle. Any path in progress is thrown away. The draw mode changes only
        /// for this call and is then restored.
        /// </summary>
        public void AddCircle(float centerX, float centerY, float radius, DigitalRubyShared.LineDrawMode mode, bool flush)
        {
            if (flush)
            {
                this.changeBounds.SetEmpty();
            }
            this.path.Reset();
            path.AddCircle(centerX, centerY, radius, Path.Direction.Cw);
            var old = this.Painter.LineDrawMode;
            this.Painter.LineDrawMode = mode;
            UpdatePath(flush);
            this.Painter.LineDrawMode = old;
        }

        /// <summary>
        /// All circles go into one path, so they are drawn once and add a single combined area.
        /// </summary>
        public void AddCircles(ICollection<DigitalRubyShared.CircleF> circles, DigitalRubyShared.LineDrawMode mode, bool flush)
        {
            if (circles == null || circles.Count == 0)
            {
                return;
            }
            if (flush)
            {
                this.changeBounds.SetEmpty();
            }
            this.path.Reset();
            foreach (var circle in circles)
            {
                path.AddCircle(circle.X, circle.Y, circle.Radius, Path.Direction.Cw);
            }
            var old = this.Painter.LineDrawMode;
            this.Painter.LineDrawMode = mode;
            UpdatePath(flush);
            this.Painter.LineDrawMode = old;
        }

        /// <summary>
        /// Starts a new stroke: empties the pending change area and the path. Call it before MoveTo
        /// and the Add* segment methods.
        /// </summary>
        public void StartPath()
        {
            this.changeBounds.Set(0.0f, 0.0f, 0.0f, 0.0f);
            this.path.Reset();
        }

        public void AddStraightLine(float x, float y)
        {
            // Each segment extends the path and redraws it at once. The stroke's change is only
            // reported at EndPath.
            this.path.LineTo(x, y);
            this.UpdatePath(false);
        }

        public void AddQuadCurve(float cx, float cy, float x, float y)
        {
            this.path.QuadTo(cx, cy, x, y);
            this.UpdatePath(false);
        }

        public void AddCurve(float cp1x, float cp1y, float cp2x, float cp2y, float x, float y)
        {
            this.path.CubicTo(cp1x, cp1y, cp2x, cp2y, x, y);
            this.UpdatePath(false);
        }

        public void MoveTo(float x, float y)
        {
            // Moves the pen without drawing anything or raising events.
            this.path.MoveTo(x, y);
        }

        public void ResetPath()
        {
            this.path.Reset();
        }

        public void EndPath()
        {
            // Draws the last update and raises RectChanged. If nothing was drawn, only the path is
            // cleared.
            this.UpdatePath(true);
        }

        public void Fill()
        {
            // Paints the whole bitmap-sized area with the painter. It does not invalidate or add
            // to changeBounds.
            this.canvas.DrawRect(0.0f, 0.0f, this.Width, this.Height, this.painter);
        }

        public bool GetColorAtPoint(int x, int y, out DigitalRubyShared.Color color)
        {
            // Returns false with a default colour when there is no bitmap or the point is outside
            // it.
            if (this.bitmap == null || x < 0 || x >= this.bitmap.Width || y < 0 || y >= this.bitmap.Height)
            {
                color = default(DigitalRubyShared.Color);
                return false;
            }

            Android.Graphics.Color c = new Android.Graphics.Color(this.bitmap.GetPixel(x, y));
            color = new DigitalRubyShared.Color(c.R, c.G, c.B, c.A);
            return true;
        }

        /// <summary>
        /// Copies the pixels inside the current path, using pathBounds from the last UpdatePath.
        /// Cut and save cannot both be set. The copy goes to the share sheet when save is set,
        /// otherwise to the clipboard as a PNG file URI.
        /// </summary>
        public void PathCopy(bool cut, bool save)
        {
            if (this.pathBounds.IsEmpty || (cut && save))
            {
                return;
            }

            Bitmap newBitmap = Bitmap.CreateBitmap((int)this.pathBounds.Width(), (int)this.pathBounds.Height(), Bitmap.Config.Argb8888);
            Canvas newCanvas = new Canvas(newBitmap);

            // fill in path and clip
            this.path.Close();
            // The shift puts the path's top-left at 0,0 in the new bitmap. Clipping to the path
            // then keeps only the pixels inside it.
            newCanvas.Translate(-this.pathBounds.Left, -this.pathBounds.Top);
            newCanvas.ClipPath(this.path);
            newCanvas.DrawBitmap(this.bitmap, 0.0f, 0.0f, null);
            Java.IO.File f = null;

            if (cut)
            {
                this.canvas.Save();
                this.canvas.ClipPath(this.path);
                // Cutting clears the pixels inside the path to transparent, then reports
                // pathBounds as changed through UpdatePath.
                this.canvas.DrawColor(Android.Graphics.Color.Transparent, PorterDuff.Mode.Clear);
                this.canvas.Restore();
                this.changeBounds.Set(pathBounds);
                UpdatePath(true);
            }
            ResetPath();
            Invalidate();

            UIUtility.ShowGenericProgress(UIUtility.Activity.GetString(Resource.String.progress_generic_text), () =>
            {
                if (!save)
                {
                    // The file is written only when copying. The completion callback reads f in
                    // that same case, so it relies on this callback having run first.
                    f = new Java.IO.File(BaseActivity.ExternalStorageDirectory + "you_doodle_clipboard_image.png");
                    using (Stream stream = System.IO.File.Create(f.AbsolutePath))
                    {
                        // PNG is lossless, so the quality value of 20 does not lower the image
                        // quality.
                        newBitmap.Compress(Bitmap.CompressFormat.Png, 20, stream);
                    }
                }
            }, () =>
            {
                if (save)
                {
                    SaveController.Share(UIUtility.Activity, newBitmap, "image/png");
                }
                else
                {
                    ClipboardManager c = UIUtility.Activity.GetSystemService(BaseActivity.ClipboardService) as ClipboardManager;
                    Android.Net.Uri u = Android.Net.Uri.Parse(f.ToURI().ToASCIIString());
                    c.PrimaryClip = new ClipData("You Doodle", new string[] { "image/webp", "image/png", "image/*" }, new ClipData.Item(u));
                }
            });
        }

        public IntPtr LockBytes()
        {
            if (this.bitmap == null)
            {
                return IntPtr.Zero;
            }
            // Takes the bitmap's monitor, which the same thread can re-enter. Each call must be
            // matched by UnlockBytes on that thread. With no bitmap it returns zero and takes no
            // lock.
            System.Threading.Monitor.Enter(this.bitmap);
            this.bitmapLockCount++;
            return this.bitmap.LockPixels();
        }

        /// <summary>
        /// The count check comes after the monitor is released. An UnlockBytes with no matching
        /// LockBytes makes the count negative and throws.
        /// </summary>
        public void UnlockBytes()
        {
            this.bitmap.UnlockPixels();
            this.bitmapLockCount--;
            System.Threading.Monitor.Exit(this.bitmap);
            if (this.bitmapLockCount < 0)
            {
                throw new InvalidOperationException("Unbalanced calls to LockBytes / UnlockBytes");
            }
        }

        public void ResizeTo(int width, int height)
        {
            // Makes a filtered, scaled copy. A new canvas is made only if one already existed, so
            // a read-only instance stays read-only. Saved state and clips on the old canvas are
            // lost.
            Bitmap newBitmap = Bitmap.CreateScaledBitmap(this.bitmap, width, height, true);
            this.bitmap = newBitmap;
            this.bounds = new RectF(0, 0, this.bitmap.Width, this.bitmap.Height);
            if (this.canvas != null)
            {
                this.canvas = new Canvas(this.bitmap);
            }
        }

        public void CropTo(DigitalRubyShared.RectangleF rect, int rotateDegrees, bool flipHorizontal, bool flipVertical)
        {
            // Replaces the bitmap with the cropped, rotated and flipped result. Bounds and canvas
            // are rebuilt the same way as in ResizeTo.
            this.bitmap = CropView.CropBitmap(this.bitmap, new RectF(rect.Left, rect.Top, rect.Right, rect.Bottom), rotateDegrees, flipHorizontal, flipVertical, 1.0f, 1.0f);
            this.bounds = new RectF(0, 0, this.bitmap.Width, this.bitmap.Height);
            if (this.canvas != null)
            {
                this.canvas = new Canvas(this.bitmap);
            }
        }

        public void SaveState()
        {
            // Pair with RestoreState around Clip and Translate so they can be undone.
            this.canvas.Save();
        }

        public void RestoreState()
        {
            this.canvas.Restore();
        }

        public void Clip(float x, float y, float w, float h)
        {
            // Pushes the edges out to whole pixels. For example, x 1.5 and w 2 give left 1 and
            // right ceil(3.5) = 4.
            this.canvas.ClipRect(new Android.Graphics.Rect((int)x, (int)y, (int)(Math.Ceiling(x + w)), (int)(Math.Ceiling(y + h))));
        }

        public void Translate(float x, float y)
        {
            this.canvas.Translate(x, y);
        }

        // IDrawCanvas END

        public IDrawCanvasPainter Painter
        {
            get { return this.painter; }
            set
            {
                // Any other painter type throws ArgumentException.
                this.painter = value as AndroidDrawCanvasPainter;
                if (this.painter == null)
                {
                    throw new ArgumentException("Value must be an AndroidDrawCanvasPainter");
                }
            }
        }

        public int Width
        {
            // Width and Height come from the bitmap, not the canvas.
            get { return this.bitmap.Width; }
        }

        public int Height
        {
            get { return this.bitmap.Height; }
        }

        public event DigitalRubyShared.YouDoodle.CanvasRectInvalidatedDelegate RectInvalidated;
        public event DigitalRubyShared.YouDoodle.CanvasRectInvalidatedDelegate RectChanged;

        public string UniqueId { get; set; }
        /// <summary>
        /// When true, UpdatePath neither draws the path nor records changes; it only raises
        /// RectInvalidated.
        /// </summary>
        public bool PathIsBuffered { get; set; }

		public Bitmap Bitmap
        {
            get { return this.bitmap; }
        }

        /// <summary>
        /// Scales the mask from sourceWidth by sourceHeight to fill destRect. A source size of zero
        /// gives an infinite scale.
        /// </summary>
        internal static void DrawMask(Canvas canvas, Bitmap mask, Paint painter, float sourceWidth, float sourceHeight, DigitalRubyShared.RectangleF destRect)
        {
            float scaleX = destRect.Width / sourceWidth;
            float scaleY = destRect.Height / sourceHeight;
            float offsetX;
            if (scaleX < 1.0f)
            {
                // The canvas scale would also scale the draw position, so the offset moves it
                // back. Both branches give X - X*scale. With X 100 and scale 0.5 the offset is 50,
                // so the mask lands at 100*0.5+50 = 100. With scale 2 the offset is -100, giving
                // 200-100 = 100.
                offsetX = destRect.X - (destRect.X * scaleX);
            }
            else
            {
                offsetX = -((destRect.X * scaleX) - destRect.X);
            }
            float offsetY;
            if (scaleY < 1.0f)
            {
                offsetY = destRect.Y - (destRect.Y * scaleY);
            }
            else
            {
                offsetY = -((destRect.Y * scaleY) - destRect.Y);
            }
            canvas.Save();
            canvas.Translate(offsetX, offsetY);
            canvas.Scale(scaleX, scaleY);
            canvas.DrawBitmap(mask, destRect.X, destRect.Y, painter);
            canvas.Restore();
        }
    }
}
