/*
 * Holds a stack of layer views (color, image and draw layers) as one editable picture. The private
 * list and the Android child views are kept in the same order, so index 0 is the background and is
 * drawn first. Setup must run before anything that touches DrawManager, because it creates the
 * draw manager, its painter and the custom recolor tool. Editing operations such as merge, swap,
 * crop and resize rebuild or transform layers, often on a worker task behind a progress dialog,
 * and then raise ProjectDidChange. Save and Load round-trip the layers through a Project file in
 * the personal folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;
using DigitalRubyShared.YouDoodle.Project;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Enumerating the view yields Layer objects built from each layer view through ToProjectLayer,
    /// in back-to-front order. Save passes this instance to SaveToFile as the layer source.
    /// </summary>
    public class AndroidProjectView : ViewGroup, IEnumerable<Layer>
    {
        /// <summary>
        /// Layer views in drawing order, with index 0 at the bottom. Every entry is also a child
        /// view, and AddLayerView, RemoveLayer and MoveLayerToIndex keep the list and the child
        /// views in step.
        /// </summary>
        private readonly List<AndroidProjectLayer> layers = new List<AndroidProjectLayer>();

        /// <summary>
        /// Null until Setup runs. Cleanup, Save, Clear and the AddDrawLayer overloads dereference
        /// it.
        /// </summary>
        public DrawManager DrawManager { get; private set; }
        /// <summary>
        /// Written into project files on save. Load restores it, and Clear resets it to the current
        /// time.
        /// </summary>
        public DateTime CreationDate { get; set; } = DateTime.Now;
        /// <summary>
        /// Raised after layer-level edits and successful undo or redo. It is also raised 50 ms
        /// later on the UI thread whenever a draw layer canvas reports a changed rectangle.
        /// </summary>
        public event ProjectDidChangeDelegate ProjectDidChange;

        public AndroidProjectView(Context context) : base(context)
        {
            // Initialize has an empty body, so construction does no setup of its own and Setup
            // must be called separately.
            Initialize();
        }

        public AndroidProjectView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize();
        }

        public AndroidProjectView(Context context, IAttributeSet attr, int defStyle) : base(context, attr, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Constructor to inflate from a view
        /// </summary>
        /// <param name="reference">Java reference</param>
        /// <param name="transfer">Jni handle owner</param>
        public AndroidProjectView(IntPtr reference, Android.Runtime.JniHandleOwnership transfer) : base(reference, transfer)
        {
            Initialize();
        }

        public void Setup(AppState inputs)
        {
            // Tiles the drawable resource in both directions, so the background fills the whole
            // view whatever its size.
            var drawable = new BitmapDrawable(BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.transparent));
            drawable.SetTileModeXY(Shader.TileMode.Repeat, Shader.TileMode.Repeat);
            Background = drawable;

            // The Elevation property exists only from Lollipop onward, so older devices skip it.
            if ((int)Android.OS.Build.VERSION.SdkInt >= (int)Android.OS.BuildVersionCodes.Lollipop)
            {
                Elevation = 10;
            }

            // Every draw layer created after this receives this same DrawManager instance through
            // AddDrawLayer.
            DrawManager = new DrawManager(new AndroidDrawManagerUI(inputs, UIUtility.DefaultContainer));
            DrawManager.Painter = new AndroidDrawCanvasPainter();
            DrawManager.ReplaceTool(DrawTool.Recolor, new RecolorDrawToolCustom());
        }

        public IEnumerator<Layer> GetEnumerator()
        {
            foreach (AndroidProjectLayer l in layers)
            {
                // Each step builds a new Layer from the current view, so enumeration is lazy and
                // reflects the layers as they are when each item is reached.
                yield return l.ToProjectLayer();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Cleanup()
        {
            // Setup must have run first; otherwise DrawManager is still null here.
            DrawManager.Cleanup();
        }

        public void Save()
        {
            // Any failure while writing is logged and swallowed, so Save returns normally either
            // way.
            try
            {
                // save state
                string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                // Save and Load both use this fixed file name in the personal folder, so there is
                // a single autosave slot.
                path = FileUtility.Combine(path, "autosave.ydp");
                Project p = new Project
                {
                    CreationDate = this.CreationDate,
                    Width = this.Width,
                    Height = this.Height
                };
                // The project itself carries only size and creation date; the layer count and this
                // enumerable supply the layer data.
                p.SaveToFile(path, layers.Count, this);
                DrawManager.Save();
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error saving project: {0}", ex);
            }
        }

        public bool Load()
        {
            // check for a previous session
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            path = FileUtility.Combine(path, "autosave.ydp");
            // With no autosave file there is no previous session, and the current layers are left
            // untouched.
            if (!FileUtility.FileExists(path))
            {
                return false;
            }

            try
            {
                // load and restore state
                Project p = new Project();
                // Passing false means RemoveLayer does not detach draw canvases from the draw
                // manager while the old layers are removed.
                Clear(false);
                DrawManager.Reset(false);
                foreach (Layer l in p.LoadFromFile(path))
                {
                    AndroidProjectLayer layer = null;
                    // Each Add call appends, so the order in the file becomes the stacking order.
                    // Draw and image layers both arrive as ImageLayer pixel data. A restored draw
                    // layer also becomes the draw manager's canvas.
                    switch (l.LayerType)
                    {
                        case LayerType.ColorLayer:
                            ColorLayer cl = l as ColorLayer;
                            // Channels are passed in red, green, blue, alpha order, matching the
                            // Android Color constructor.
                            var color = new Android.Graphics.Color(cl.Color.Red, cl.Color.Green, cl.Color.Blue, cl.Color.Alpha);
                            layer = AddColorLayer(l.UniqueId, color, l.Width, l.Height);
                            break;
                        case LayerType.DrawLayer:
                            var drawLayerBitmap = GetBitmapFromImageLayer(l as ImageLayer);
                            layer = AddDrawLayer(l.UniqueId, drawLayerBitmap);
                            break;
                        case LayerType.ImageLayer:
                            var imageLayerBitmap = GetBitmapFromImageLayer(l as ImageLayer);
                            layer = AddImageLayer(l.UniqueId, imageLayerBitmap);
                            break;
                        default:
                            // An unknown layer type throws, and the catch below turns that into a
                            // cleared project.
                            throw new ApplicationException("Invalid layer from project file: " + l);
                    }

                    // Bounds come from the saved position and size, with the transform values
                    // applied on top; RotationZ maps to the view's in-plane Rotation. For example,
                    // X=10 and Width=200 give Left 10 and Right 210.
                    layer.Left = l.X;
                    layer.Top = l.Y;
                    layer.Right = layer.Left + l.Width;
                    layer.Bottom = layer.Top + l.Height;
                    layer.ScaleX = l.ScaleX;
                    layer.ScaleY = l.ScaleY;
                    layer.RotationX = l.RotationX;
                    layer.RotationY = l.RotationY;
                    layer.Rotation = l.RotationZ;
                }

                CreationDate = p.CreationDate;
                // The saved size goes into the layout parameters, not into Width and Height
                // directly, so the view takes it on its next layout pass.
                this.LayoutParameters = new ViewGroup.LayoutParams(p.Width, p.Height);

                // finally change UI to match settings
                UpdateFromSettings();

                // Draw layers are redrawn 50 ms later on the UI thread rather than immediately.
                UIUtility.RunOnUIThreadWithDelay(50, () => Refresh());
                return true;
            }
            catch
            {
                // don't let data corruption block loading of the app, just clear out the project
                Clear(true);
                // The Clear(true) above discards any partly loaded layers and resets undo state,
                // and false tells the caller that nothing was restored.
                return false;
            }
        }

        public void UpdateFromSettings()
        {
            // Only the first draw layer's manager is updated. With no draw layer the call does
            // nothing.
            AndroidDrawLayer drawView = this.DrawView;
            if (drawView == null)
            {
                return;
            }

            drawView.DrawManager.UpdateFromSettings();
        }

        public void Refresh()
        {
            // Only draw layers are redrawn; color and image layers are left as they are.
            foreach (AndroidProjectLayer l in layers)
            {
                AndroidDrawLayer drawLayer = l as AndroidDrawLayer;
                if (drawLayer != null)
                {
                    drawLayer.RedrawEverything();
                }
            }
        }

        public void Clear(bool resetUndoState)
        {
            CreationDate = DateTime.Now;
            // The loop always removes index 0 until the list is empty. RemoveLayer shrinks the
            // list, so a forward index loop would skip layers.
            while (layers.Count != 0)
            {
                RemoveLayer(layers[0], resetUndoState);
            }
            // The event fires even when there were no layers to remove.
            DrawManager.Reset(resetUndoState);
            if (ProjectDidChange != null)
            {
                ProjectDidChange(this);
            }
        }

        /// <summary>
        /// When resetUndoState is true, a draw layer's canvas is detached from the draw manager
        /// before the view is removed. Returns false and removes no view when the layer is not in
        /// the list.
        /// </summary>
        public bool RemoveLayer(AndroidProjectLayer layer, bool resetUndoState = false)
        {
            if (resetUndoState)
            {
                AndroidDrawLayer drawLayer = layer as AndroidDrawLayer;
                if (drawLayer != null)
                {
                    DrawManager.Remove(drawLayer.Canvas);
                }
            }

            if (layers.Remove(layer))
            {
                RemoveView(layer);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a layer already in the list is moved, and its draw canvas stays registered. The
        /// index applies to the list after the removal, so it must lie within 0..Count-1 of the
        /// original list. For example, moving B in [A,B] to index 1 leaves [A,B].
        /// </summary>
        public void MoveLayerToIndex(AndroidProjectLayer layer, int index)
        {
            if (RemoveLayer(layer))
            {
                layers.Insert(index, layer);
                AddView(layer, index);
            }
        }

        /// <summary>
        /// Creates an empty draw layer of the given size and makes it the draw manager's canvas.
        /// </summary>
        public AndroidDrawLayer AddDrawLayer(string uniqueId, int width, int height)
        {
            return AddDrawLayer(uniqueId, width, height, true);
        }

        /// <summary>
        /// Sizes the new layer from the bitmap and draws the bitmap's pixels into the layer's own
        /// bitmap at the origin, so the passed bitmap is not handed to the layer. setCanvas is
        /// false here; the canvas is assigned after the copy instead.
        /// </summary>
        public AndroidDrawLayer AddDrawLayer(string uniqueId, Bitmap bitmap)
        {
            AndroidDrawLayer drawLayer = AddDrawLayer(uniqueId, bitmap.Width, bitmap.Height, false);
            var canvas = new Canvas(drawLayer.Bitmap);
            canvas.DrawBitmap(bitmap, 0.0f, 0.0f, null);
            DrawManager.Canvas = drawLayer.Canvas;
            return drawLayer;
        }

        /// <summary>
        /// copyBitmap is passed to the layer. SwapForegroundAndBackground passes false for a bitmap
        /// it has just created.
        /// </summary>
        public AndroidImageLayer AddImageLayer(string uniqueId, Bitmap bitmap, bool copyBitmap = true)
        {
            AndroidImageLayer layer = new AndroidImageLayer(uniqueId, bitmap, copyBitmap, Context);
            this.AddLayerView(layer);
            return layer;
        }

        /// <summary>
        /// Appends on top of the existing layers. Callers that want a background move it to index 0
        /// afterwards.
        /// </summary>
        public AndroidColorLayer AddColorLayer(string uniqueId, Android.Graphics.Color color, int width, int height)
        {
            AndroidColorLayer colorLayer = new AndroidColorLayer(uniqueId, color, width, height, Context);
            AddLayerView(colorLayer);
            return colorLayer;
        }

        /// <summary>
        /// Renders all layers into one bitmap on a worker task. It then replaces the project with a
        /// transparent color layer at the bottom and a draw layer holding the flattened image, so
        /// the whole picture becomes editable foreground.
        /// </summary>
        public async void MergeToForeground()
        {
            ProgressDialog dialog = ProgressDialog.Show(Context, Resources.GetString(Resource.String.loading), string.Empty);
            Bitmap bitmap = await Task.Factory.StartNew<Bitmap>(() => this.GetBitmap());
            Clear(true);
            AddColorLayer(null, Android.Graphics.Color.Transparent, bitmap.Width, bitmap.Height);
            AddDrawLayer(null, bitmap);
            dialog.Dismiss();
        }

        /// <summary>
        /// Flattens the same way, but puts the result in an image layer at the bottom. It then adds
        /// a new bitmap of the same size and config as a draw layer on top.
        /// </summary>
        public async void MergeToBackground()
        {
            ProgressDialog dialog = ProgressDialog.Show(Context, Resources.GetString(Resource.String.loading), string.Empty);
            Bitmap bitmap = await Task.Factory.StartNew<Bitmap>(() => this.GetBitmap());
            Clear(true);
            this.AddImageLayer(null, bitmap);
            this.AddDrawLayer(null, Bitmap.CreateBitmap(bitmap.Width, bitmap.Height, bitmap.GetConfig()));
            dialog.Dismiss();
        }

        public async void MaskToForeground()
        {
            // Needs a background at index 0 plus a draw layer. With fewer than two layers nothing
            // happens.
            if (layers.Count < 2)
            {
                return;
            }
            var dialog = ProgressDialog.Show(Context, Resources.GetString(Resource.String.loading), string.Empty);
            // The draw layer's alpha becomes the mask. An image background is used directly; any
            // other background is rendered into a new ARGB bitmap. The background is then drawn
            // into the draw canvas through that mask with Xor blending.
            await Task.Factory.StartNew(() =>
            {
                Bitmap backgroundBitmap;
                AndroidDrawLayer drawView = this.DrawView;
                Bitmap drawBitmap = drawView.Canvas.Bitmap;
                Bitmap mask = drawBitmap.ExtractAlpha();
                if (layers[0] is AndroidImageLayer)
                {
                    backgroundBitmap = (layers[0] as AndroidImageLayer).Bitmap;
                }
                else
                {
                    backgroundBitmap = Bitmap.CreateBitmap(drawBitmap.Width, drawBitmap.Height, Bitmap.Config.Argb8888);
                    layers[0].RenderTo(new Canvas(backgroundBitmap), true);
                }
                // The painter's blend mode is saved and restored afterwards, so later strokes are
                // not drawn with Xor.
                BlendMode oldMode = drawView.Canvas.Painter.BlendMode;
                drawView.Canvas.Painter.BlendMode = DigitalRubyShared.BlendMode.Xor;
                drawView.Canvas.DrawCanvas(new AndroidDrawCanvas(backgroundBitmap, true), new AlphaMaskImplementation(mask), 0.0f, 0.0f);
                drawView.Canvas.Flush();
                drawView.Canvas.Painter.BlendMode = oldMode;
            });
            dialog.Dismiss();
        }

        public void ChangeForeground(Bitmap b)
        {
            if (b == null)
            {
                return;
            }
            // Copies the bitmap into the draw layer canvas over the rectangle from the origin to
            // the bitmap's size. A null bitmap is ignored.
            var otherCanvas = new AndroidDrawCanvas(b, true);
            RectangleF bounds = new RectangleF(0.0f, 0.0f, b.Width, b.Height);
            GraphicsUtility.CopyToCanvas(otherCanvas, bounds, DrawView.Canvas, bounds);
            DrawView.Canvas.Invalidate();
            DrawView.Canvas.Flush();
        }

        public async Task ChangeBackground(Bitmap b)
        {
            if (b == null)
            {
                return;
            }

            var dialog = ProgressDialog.Show(Context, Resources.GetString(Resource.String.loading), string.Empty);
            // All non-draw layers are replaced by one image layer. When the bitmap's size differs
            // from the view's, it is scaled with filtering on a worker task; for example, a
            // 1000x800 bitmap on a 500x400 view becomes 500x400. A same-size bitmap is used as is.
            RemoveNonDrawLayers();

            Bitmap newBitmap = null;
            if (b.Width != this.Width || b.Height != this.Height)
            {
                await Task.Factory.StartNew(() =>
                {
                    newBitmap = Bitmap.CreateScaledBitmap(b, this.Width, this.Height, true);
                });
            }
            else
            {
                newBitmap = b;
            }
            // AddImageLayer appends on top, so MoveLayerToIndex then drops the new layer to the
            // bottom.
            AndroidImageLayer layer = AddImageLayer(null, newBitmap);
            MoveLayerToIndex(layer, 0);
            if (ProjectDidChange != null)
            {
                ProjectDidChange(this);
            }
            dialog.Dismiss();
        }

        /// <summary>
        /// Works like the bitmap overload, but adds a view-sized color layer and runs
        /// synchronously.
        /// </summary>
        public void ChangeBackground(Android.Graphics.Color color)
        {
            RemoveNonDrawLayers();
            AndroidColorLayer layer = AddColorLayer(null, color, this.Width, this.Height);
            MoveLayerToIndex(layer, 0);
            if (ProjectDidChange != null)
            {
                ProjectDidChange(this);
            }
        }

        public async Task SwapForegroundAndBackground()
        {
            // Runs only with exactly two layers: a background at index 0 and the draw layer.
            if (layers.Count == 2)
            {
                var dialog = ProgressDialog.Show(Context, Resources.GetString(Resource.String.loading), string.Empty);
                AndroidDrawLayer drawView = this.DrawView;
                Bitmap drawViewBitmap = null;
                Bitmap backgroundBitmap = null;
                RectangleF bounds = new RectangleF(0.0f, 0.0f, Width, Height);
                // The worker copies the draw bitmap first. It then writes the background's pixels
                // into the draw canvas, rendering the background first when it is not an image
                // layer.
                await Task.Factory.StartNew(() =>
                {
                    drawViewBitmap = Bitmap.CreateBitmap(drawView.Canvas.Bitmap);
                    if (layers[0] is AndroidImageLayer)
                    {
                        backgroundBitmap = (layers[0] as AndroidImageLayer).Bitmap;
                    }
                    else
                    {
                        backgroundBitmap = Bitmap.CreateBitmap(drawViewBitmap.Width, drawViewBitmap.Height, Bitmap.Config.Argb8888);
                        Canvas c = new Canvas(backgroundBitmap);
                        layers[0].RenderTo(c, true);
                    }

                    var drawCanvas = new AndroidDrawCanvas(backgroundBitmap, true);
                    GraphicsUtility.CopyToCanvas(drawCanvas, bounds, drawView.Canvas, bounds);
                });

                // An image background simply takes the copied draw pixels. Any other background is
                // replaced by a new image layer that uses the copy without copying it again.
                if (layers[0] is AndroidImageLayer)
                {
                    (layers[0] as AndroidImageLayer).Bitmap = drawViewBitmap;
                }
                else
                {
                    RemoveNonDrawLayers();
                    AddImageLayer(null, drawViewBitmap, false);
                }

                // A replacement image layer was appended on top, so the draw layer is moved back
                // to index 1 above it. The draw manager is then reset on the draw canvas.
                MoveLayerToIndex(drawView, 1);
                DrawManager.Reset(drawView.Canvas);
                drawView.RedrawEverything();
                if (ProjectDidChange != null)
                {
                    ProjectDidChange(this);
                }
                dialog.Dismiss();
            }
        }

        /// <summary>
        /// The new size goes into the layout parameters first, then each layer resizes on a worker
        /// task. Invalidation, a layout request and a draw manager reset on its current canvas
        /// follow.
        /// </summary>
        public async void ResizeTo(int width, int height)
        {
            var dialog = ProgressDialog.Show(Context, Resources.GetString(Resource.String.loading), string.Empty);
            this.LayoutParameters.Width = width;
            this.LayoutParameters.Height = height;
            await Task.Factory.StartNew(() =>
            {
                foreach (AndroidProjectLayer l in this.layers)
                {
                    l.ResizeTo(width, height);
                }
            });
            Invalidate();
            RequestLayout();
            DrawManager.Reset(DrawManager.Canvas);
            if (ProjectDidChange != null)
            {
                ProjectDidChange(this);
            }
            dialog.Dismiss();
        }

        public async Task CropTo(RectF rect, int rotateDegrees, bool flipHorizontal, bool flipVertical)
        {
            // RectF.Intersect clips rect in place to the view bounds, so every later check and the
            // crop itself use the clipped rectangle. For example, (-10,0,90,50) on a 100x100 view
            // becomes (0,0,90,50), a 90x50 area that passes the 16-pixel minimum. A rectangle that
            // misses the view returns early. So does one covering the whole view with no rotation
            // or flip.
            if (!rect.Intersect(0, 0, this.Width, this.Height) || rect.Width() < 16.0f || rect.Height() < 16.0f ||
                ((rect.Width() == Width && rect.Height() == Height) && rotateDegrees == 0 && !flipHorizontal && !flipVertical))
            {
                return;
            }
            var dialog = ProgressDialog.Show(Context, Resources.GetString(Resource.String.loading), string.Empty);
            // The Crop callback is used only to set the layout size from the mapped rectangle. The
            // layers are then cropped on a worker task with the original crop arguments.
            CropView.Crop(Width, Height, rect, rotateDegrees, flipHorizontal, flipVertical, 1.0f, 1.0f, (cropRect, mappedRect, matrix) =>
            {
                this.LayoutParameters.Width = (int)mappedRect.Width();
                this.LayoutParameters.Height = (int)mappedRect.Height();
            });
            await Task.Factory.StartNew(() =>
            {
                foreach (AndroidProjectLayer l in layers)
                {
                    l.CropTo(rect, rotateDegrees, flipHorizontal, flipVertical);
                }
            });
            Invalidate();
            RequestLayout();
            DrawManager.Reset(DrawManager.Canvas);
            if (ProjectDidChange != null)
            {
                ProjectDidChange(this);
            }
            dialog.Dismiss();
        }

        public Bitmap GetBitmap()
        {
            return GetBitmap(0, 0, 0, 0, null);
        }

        /// <summary>
        /// A clip width or height of zero or less means the full view size for that dimension.
        /// Clipping applies only when both are positive, and translates by the clip origin so the
        /// region lands at the bitmap's top-left. For example, clip 50,20,100,80 gives a 100x80
        /// bitmap of view pixels 50..150 by 20..100. A null layer renders all layers in order.
        /// </summary>
        public Bitmap GetBitmap(int clipX, int clipY, int clipWidth, int clipHeight, AndroidProjectLayer layer)
        {
            int width = (clipWidth > 0 ? clipWidth : this.Width);
            int height = (clipHeight > 0 ? clipHeight : this.Height);
            Bitmap b = Bitmap.CreateBitmap(width, height, Bitmap.Config.Argb8888);
            Canvas canvas = new Canvas(b);
            if (clipWidth > 0 && clipHeight > 0)
            {
                canvas.Translate(-clipX, -clipY);
                canvas.ClipRect(clipX, clipY, clipX + clipWidth, clipY + clipHeight, Region.Op.Intersect);
            }
            if (layer == null)
            {
                foreach (AndroidProjectLayer l in layers)
                {
                    l.RenderTo(canvas, true);
                }
            }
            else
            {
                layer.RenderTo(canvas, true);
            }
            return b;
        }

        public Bitmap GetForegroundPreviewBitmap(int size)
        {
            // Scales the draw layer bitmap to the given size without fitting inside, unlike the
            // background preview, which does fit inside.
            return CropView.ResizeBitmap(DrawView.Bitmap, size, doFitInside: false);
        }

        public Bitmap GetBackgroundPreviewBitmap(int size)
        {
            // With fewer than two layers there is no background, so a blank square bitmap of the
            // requested size is returned.
            if (layers.Count < 2)
            {
                return Bitmap.CreateBitmap(size, size, Bitmap.Config.Argb8888);
            }
            Bitmap b = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
            layers[0].RenderTo(new Canvas(b), true);
            b = CropView.ResizeBitmap(b, size, doFitInside: true);
            return b;
        }

        public Bitmap GetForegroundBitmap()
        {
            return DrawView.Bitmap;
        }

        public Bitmap GetBackgroundBitmap()
        {
            // With fewer than two layers the draw layer's bitmap stands in for the background. An
            // image background is returned directly rather than copied. Any other background is
            // rendered unscaled into a new view-sized bitmap.
            if (layers.Count < 2)
            {
                // default to the base image
                return DrawView.Bitmap;
            }
            else if (layers[0] is AndroidImageLayer)
            {
                return (layers[0] as AndroidImageLayer).Bitmap;
            }
            Bitmap b = Bitmap.CreateBitmap(Width, Height, Bitmap.Config.Argb8888);
            layers[0].RenderTo(new Canvas(b), false);
            return b;
        }

        public void RenderTo(Canvas c, bool scale)
        {
            foreach (AndroidProjectLayer l in layers)
            {
                l.RenderTo(c, scale);
            }
        }

        public bool PerformUndo()
        {
            // Undo goes through the draw layer's own draw manager, and the event fires only when
            // the undo succeeded.
            if (this.DrawView.DrawManager.PerformUndo())
            {
                if (ProjectDidChange != null)
                {
                    ProjectDidChange(this);
                }
                return true;
            }
            return false;
        }

        public bool PerformRedo()
        {
            // Redo goes through the draw layer's draw manager, and the event fires only when the
            // redo succeeded.
            if (this.DrawView.DrawManager.PerformRedo())
            {
                if (ProjectDidChange != null)
                {
                    ProjectDidChange(this);
                }
                return true;
            }
            return false;
        }

        public bool GetColorAtPoint(int x, int y, out DigitalRubyShared.Color c)
        {
            c = new DigitalRubyShared.Color();
            // Coordinates outside the view, or an empty stack, return false with a default color.
            if (layers.Count == 0 || x < 0 || y < 0 || x >= Width || y >= Height)
            {
                return false;
            }

            // Searches from the top layer down and stops at the first layer reporting a color with
            // nonzero alpha there. If the loop runs out, the result depends only on the alpha of
            // the value the bottom layer wrote.
            for (int i = layers.Count - 1; i >= 0; i--)
            {
                if (layers[i].GetColorAtPoint(x, y, out c) && c.Alpha != 0)
                {
                    break;
                }
            }

            return (c.Alpha != 0);
        }

        /// <summary>
        /// Returns the lowest draw layer in the stack, or null. Many methods dereference this
        /// result directly and so assume a draw layer exists.
        /// </summary>
        public AndroidDrawLayer DrawView
        {
            get
            {
                foreach (AndroidProjectLayer l in layers)
                {
                    if (l is AndroidDrawLayer)
                    {
                        return l as AndroidDrawLayer;
                    }
                }
                return null;
            }
        }

        public IReadOnlyList<AndroidProjectLayer> Layers => layers;

        public override float ScaleY
        {
            get
            {
                return base.ScaleY;
            }
            set
            {
                // Only a real change updates the base scale and notifies every layer; setting the
                // same value does nothing.
                if (value != this.ScaleY)
                {
                    base.ScaleY = value;
                    foreach (AndroidProjectLayer l in layers)
                    {
                        l.ScaleChanged(value);
                    }
                }
            }
        }

        /// <summary>
        /// False whenever there is no draw layer or it has no draw manager.
        /// </summary>
        public bool CanUndo => this.DrawView?.DrawManager?.CanUndo ?? false;

        public bool CanRedo => this.DrawView?.DrawManager?.CanRedo ?? false;

        private void Initialize()
        {
        }

        /// <summary>
        /// Copies ImageDataLength bytes of raw pixels into a new ARGB bitmap of the layer's size
        /// while its pixels are locked, so that length must not exceed width times height times
        /// four. The layer's pointer is then cleared.
        /// </summary>
        private Bitmap GetBitmapFromImageLayer(ImageLayer l)
        {
            Bitmap b = Bitmap.CreateBitmap(l.Width, l.Height, Bitmap.Config.Argb8888);
            MemoryUtility.CopyMemory(b.LockPixels(), l.ImageData, (uint)l.ImageDataLength);
            b.UnlockPixels();
            l.ImageData = IntPtr.Zero;
            return b;
        }

        /// <summary>
        /// The single place where a layer is appended. The list and the child views gain the same
        /// entry at the end, and a layout pass is requested.
        /// </summary>
        private void AddLayerView(AndroidProjectLayer v)
        {
            layers.Add(v);
            AddView(v);
            RequestLayout();
        }

        private AndroidDrawLayer AddDrawLayer(string uniqueId, int width, int height, bool setCanvas)
        {
            AndroidDrawLayer v = new AndroidDrawLayer(uniqueId, DrawManager, width, height, this.Context);
            AddLayerView(v);
            // Each draw canvas change raises ProjectDidChange 50 ms later on the UI thread.
            // setCanvas decides whether the new canvas becomes the draw manager's target now.
            v.Canvas.RectChanged += (canvas, x, y, w, h) => UIUtility.RunOnUIThreadWithDelay(50, () => ProjectDidChange?.Invoke(this));
            if (setCanvas)
            {
                DrawManager.Canvas = v.Canvas;
            }
            v.Activate();
            return v;
        }

        private void RemoveNonDrawLayers()
        {
            // remove every layer except the draw view
            for (int i = layers.Count - 1; i >= 0; i--)
            {
                if (!(layers[i] is AndroidDrawLayer))
                {
                    RemoveLayer(layers[i]);
                }
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            Invalidate();
            // Each child is laid out at its own current bounds, which Load sets from the saved
            // project, rather than at positions derived from l, t, r and b.
            for (int i = 0; i < ChildCount; i++)
            {
                View view = GetChildAt(i);
                view.Layout(view.Left, view.Top, view.Right, view.Bottom);
            }
        }
    }
}
