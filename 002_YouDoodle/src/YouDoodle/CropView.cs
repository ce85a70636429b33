/*
 * Hosts an interactive crop screen: the input bitmap is shown fitted inside a container, and an
 * overlay rectangle marks the crop. The user can rotate in 90-degree steps, flip, pick an aspect
 * ratio, and pinch or two-finger pan the image. HandleLayoutChange runs after each rotate, flip or
 * size change; it resets the image's view transform and rebuilds the overlay from the fitted
 * image. On OK, MapCropRect turns the overlay into pixel coordinates of FinalBitmap. Unless
 * RectangleOnly is set, CropBitmap and ResizeBitmap then build the new FinalBitmap on a background
 * task, and Dismissed is raised afterwards.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class CropView : ModalView
    {
        /// <summary>
        /// Pinch and pan recognizers that move the displayed image; DispatchTouchEvent feeds both
        /// of them, and SetupGestures configures them.
        /// </summary>
        private readonly ScaleGestureRecognizer scaleGesture = new ScaleGestureRecognizer();
        private readonly PanGestureRecognizer panImageGesture = new PanGestureRecognizer();
        private ImageView bitmapView;
        private ViewGroup cropContainer;
        /// <summary>
        /// Its CropRect, in crop-container coordinates, is the rectangle the user sees and the one
        /// MapCropRect converts.
        /// </summary>
        private CropOverlayView cropOverlayView;

        /// <summary>
        /// Scale multipliers passed to CropBitmap when the crop finishes; nothing here changes them
        /// from 1.
        /// </summary>
        public float CropScaleX { get; private set; } = 1.0f;
        public float CropScaleY { get; private set; } = 1.0f;

        public CropView(Context context) : base(context)
        {
        }

        public CropView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CropView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Child views get the event first, then both recognizers see it. Returning true means this
        /// view consumes every touch, whatever the children did.
        /// </summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            base.DispatchTouchEvent(e);
            this.ProcessMotionEvent(scaleGesture, e);
            this.ProcessMotionEvent(panImageGesture, e);
            return true;
        }

        public void SetInputBitmap(Bitmap bitmap)
        {
            // Keeps the caller's bitmap at full size. Only the displayed copy below may be scaled
            // down, and MapCropRect maps onto this full-size one.
            FinalBitmap = bitmap;
            // Rescales the displayed copy when its width differs from the screen's max dimension
            // while its height differs from the min dimension, or when either side exceeds the
            // max. ResizeBitmap only shrinks, so a smaller bitmap passes through unchanged.
            if ((bitmap.Width != DeviceInfo.ScreenMaxDimensionPx && bitmap.Height != DeviceInfo.ScreenMinDimensionPx) || (bitmap.Width > DeviceInfo.ScreenMaxDimensionPx || bitmap.Height > DeviceInfo.ScreenMaxDimensionPx))
            {
                // scale the bitmap to the device max dimension
                bitmap = ResizeBitmap(bitmap, DeviceInfo.ScreenMaxDimensionPx, false);
            }
            bitmapView.SetImageBitmap(bitmap);
            RequestLayout();
        }

        /// <summary>
        /// Creates a new bitmap by cropping an existing one
        /// </summary>
        /// <param name="bitmap">Bitmap to crop</param>
        /// <param name="rect">Rect to crop to</param>
        /// <param name="rotateDegrees">Rotate after cropping</param>
        /// <param name="flipHorizontal">True to flip around the horizontal axis</param>
        /// <param name="flipVertical">True to flip around the vertical axis</param>
        /// <param name="scaleX">X scale multiplier for cropping</param>
        /// <param name="scaleY">Y scale multiplier for cropping</param>
        /// <returns>The newly allocated bitmap</returns>
        public static Bitmap CropBitmap(Bitmap bitmap, RectF rect, int rotateDegrees, bool flipHorizontal, bool flipVertical, float scaleX, float scaleY)
        {
            // A rect entirely outside the bitmap becomes the full bitmap. With no rotation, flip
            // or scale, Crop then returns without calling back, so the input bitmap itself is
            // returned.
            if (!rect.Intersects(0.0f, 0.0f, bitmap.Width, bitmap.Height))
            {
                rect.Set(0.0f, 0.0f, bitmap.Width, bitmap.Height);
            }
            Crop(bitmap.Width, bitmap.Height, rect, rotateDegrees, flipHorizontal, flipVertical, scaleX, scaleY, (cropRect, mappedRect, matrix) =>
            {
                // The callback runs synchronously inside Crop with the clamped rect and the
                // combined matrix. The new bitmap replaces the local result; the input is not
                // recycled here.
                Bitmap newBitmap = Bitmap.CreateBitmap(bitmap, (int)cropRect.Left, (int)cropRect.Top, (int)cropRect.Width(), (int)cropRect.Height(), matrix, true);
                if (newBitmap != bitmap)
                {
                    bitmap = newBitmap;
                }
            });
            return bitmap;
        }

        /// <summary>
        /// Perform a set of matrix operations to transform a bitmap with a cropping rectangle. The matrix can be passed to Android.Graphics.Bitmap.CreateBitmap to crop and rotate a bitmap.
        /// </summary>
        /// <param name="width">Bitmap width</param>
        /// <param name="height">Bitmap height</param>
        /// <param name="rect">Rect to crop out of the bitmap (adjusts to be intersected with the bitmap)</param>
        /// <param name="rotateDegrees">Degrees to rotate</param>
        /// <param name="flipHorizontal">True to flip around the horizontal axis</param>
        /// <param name="flipVertical">True to flip around the vertical axis</param>
        /// <param name="scaleX">X scale multiplier</param>
        /// <param name="scaleY">Y scale multiplier</param>
        /// <param name="action">Action, which can pass back the rectangle of the original image with the crop instead of after the matrix</param>
        public static void Crop(int width, int height, RectF rect, int rotateDegrees, bool flipHorizontal, bool flipVertical, float scaleX, float scaleY, Action<RectF, RectF, Matrix> action)
        {
            // An identity transform over a rect covering the whole image needs no new bitmap, so
            // the action is never invoked and callers keep their bitmap.
            if (rotateDegrees == 0 && flipHorizontal == false && flipVertical == false && scaleX == 1.0f && scaleY == 1.0f && rect.Contains(0.0f, 0.0f, width, height))
            {
                // nothing to see here
                return;
            }
            // rect is changed in place, so the caller's RectF (FinalRectangle in
            // FinishCropInternal) ends up clamped to the image bounds. A rect lying outside the
            // image falls back to the whole image.
            if (rect.Intersects(0.0f, 0.0f, width, height))
            {
                rect.Intersect(0.0f, 0.0f, width, height);
            }
            else
            {
                rect.Set(0.0f, 0.0f, width, height);
            }
            // An empty rect that survives the intersection, such as one of zero width inside the
            // image, also falls back to the whole image, so CreateBitmap always gets a nonzero
            // size.
            if (rect.IsEmpty)
            {
                rect.Set(0.0f, 0.0f, width, height);
            }
            // Post operations apply in call order: rotate about the image center, then mirror each
            // flipped axis with a -1 scale, then apply the caller's scale.
            Matrix matrix = new Matrix();
            matrix.PostRotate(rotateDegrees, width * 0.5f, height * 0.5f);
            matrix.PostScale(flipHorizontal ? -1.0f : 1.0f, flipVertical ? -1.0f : 1.0f);
            matrix.PostScale(scaleX, scaleY);
            RectF mappedRect = new RectF(rect);
            // For quarter turns the output's sides swap, so mappedRect keeps its top-left corner
            // and exchanges width and height. For example, a 300x200 crop at (10,20) becomes
            // (10,20)-(210,320).
            if (rotateDegrees == 90 || rotateDegrees == 270)
            {
                mappedRect.Set(mappedRect.Left, mappedRect.Top, mappedRect.Left + mappedRect.Height(), mappedRect.Top + mappedRect.Width());
            }
            // The callback receives the crop rect in source coordinates, the rect with rotated
            // size, and the matrix. With a null action, Crop only clamps rect.
            action?.Invoke(rect, mappedRect, matrix);
        }

        /// <summary>
        /// Set to false, otherwise cropping is done
        /// </summary>
        public bool RectangleOnly { get; set; }

        /// <summary>
        /// Final bitmap
        /// </summary>
        public Bitmap FinalBitmap { get; private set; }

        /// <summary>
        /// Final rectangle
        /// </summary>
        public RectF FinalRectangle { get; private set; }

        /// <summary>
        /// Degrees rotated
        /// </summary>
        public int RotateDegrees { get; private set; }

        /// <summary>
        /// Whether the image was flipped vertically
        /// </summary>
        public bool FlipVertical { get; private set; }

        /// <summary>
        /// Whether the image was flipped horizontally
        /// </summary>
        public bool FlipHorizontal { get; private set; }

        /// <summary>
        /// Current aspect ratio
        /// </summary>
        public float AspectRatio { get; set; }

        /// <summary>
        /// Whether to show the not undoable confirm dialog
        /// </summary>
        public bool ShowConfirm { get; set; }

        /// <summary>
        /// Current finished state
        /// </summary>
        public bool Finished { get; set; }

        /// <summary>
        /// Always false. Dismissal after OK comes from FinishCropInternal raising Dismissed once
        /// the crop work completes.
        /// </summary>
        public override bool AutoDismissOK
        {
            get { return false; }
        }

        /// <summary>
        /// Only downsizes: a null bitmap, or one within maxSize on both sides, comes back
        /// unchanged. With doFitInside true, the longer side becomes maxSize (4000x3000 at 2000
        /// gives 2000x1500). With false, the shorter side becomes maxSize (2667x2000), so the
        /// longer side can stay above maxSize. recycle frees the source only when a new bitmap was
        /// made.
        /// </summary>
        internal static Bitmap ResizeBitmap(Bitmap bitmap, int maxSize, bool recycle = false, bool doFitInside = true)
        {
            if (bitmap == null)
            {
                return null;
            }
            if (bitmap.Width > maxSize || bitmap.Height > maxSize)
            {
                // scale the bitmap
                float multiplier = maxSize / (float)(doFitInside ? Math.Max(bitmap.Width, bitmap.Height) : Math.Min(bitmap.Width, bitmap.Height));
                int targetWidth = (int)Math.Round(bitmap.Width * multiplier);
                int targetHeight = (int)Math.Round(bitmap.Height * multiplier);
                Bitmap resizedBitmap = Bitmap.CreateScaledBitmap(bitmap, targetWidth, targetHeight, true);
                if (recycle)
                {
                    bitmap.Recycle();
                }
                bitmap = resizedBitmap;
            }
            return bitmap;
        }

        /// <summary>
        /// Returns the largest rect of the given shape that fits in maxWidth x maxHeight, centered,
        /// as (x, y, width, height). For example, 400x200 into 300x300 uses min(0.75, 1.5) and
        /// yields (0, 75, 300, 150).
        /// </summary>
        internal static RectangleF FitRect(float width, float height, float maxWidth, float maxHeight)
        {
            float maxWidthMultiplier = maxWidth / width;
            float maxHeightMultiplier = maxHeight / height;
            float multiplier = Math.Min(maxWidthMultiplier, maxHeightMultiplier);
            float dwidth = width * multiplier;
            float dheight = height * multiplier;
            return new RectangleF((maxWidth - dwidth) * 0.5f, (maxHeight - dheight) * 0.5f, dwidth, dheight);
        }

        /// <summary>
        /// Each size change re-fits the image and the overlay through the delayed steps in
        /// UpdateCropLayout.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateCropLayout();
        }

        protected override void Initialize(int layoutId)
        {
            // layoutId is not used: the crop layout is always inflated, and the lookups below
            // depend on its view ids.
            base.Initialize(Resource.Layout.CropView);
            titleLabel.Text = Resources.GetString(Resource.String.CropTitle);
            // OK does not dismiss directly. FinishCrop confirms if needed and raises Dismissed
            // when the work is done.
            OkButton.Click += (sender, e) =>
            {
                FinishCrop();
            };
            cropContainer = this.FindViewByIdRecursive<ViewGroup>(Resource.Id.CropContainer);
            cropOverlayView = this.FindViewByIdRecursive<CropOverlayView>(Resource.Id.CropOverlayView);
            bitmapView = this.FindViewByIdRecursive<ImageView>(Resource.Id.CropImageView);
            SetupButtons();
            SetupGestures();
        }

        /// <summary>
        /// Menu labels for AskForAspectRatio; entry i pairs with aspectRatioPercents[i]. The final
        /// Cancel entry has no pair, so the bounds check skips it and nothing happens.
        /// </summary>
        private static readonly string[] aspectRatioStrings = new string[]
        {
            "Original",
            "4:3",
            "3:4",
            "3:2",
            "2:3",
            "5:3",
            "3:5",
            "5:4",
            "4:5",
            "16:9",
            "9:16",
            "1:1",
            "Cancel"
        };

        /// <summary>
        /// Height-to-width ratio for each label: "4:3" is 3/4 = 0.75 and "16:9" is 1.8/3.2 =
        /// 0.5625. The value 0 stands for the full image rect with no fixed ratio, which
        /// SetAspectRatio treats separately.
        /// </summary>
        private static readonly float[] aspectRatioPercents = new float[]
        {
            0.0f,
            0.75f,
            1.33333333f,
            0.66666666f,
            1.5f,
            0.6f,
            1.66666666f,
            0.8f,
            1.25f,
            1.8f / 3.2f,
            1.77777777f,
            1.0f
        };

        /// <summary>
        /// Resets the image view to the bitmap's size, fits it into the crop container at 92.5%,
        /// and reapplies flip and rotation as view transforms. It then sets the overlay to cover
        /// the image exactly, discarding any pinch or pan.
        /// </summary>
        private void HandleLayoutChange()
        {
            BitmapDrawable drawable = bitmapView.Drawable as BitmapDrawable;
            RelativeLayout.LayoutParams layoutParams = bitmapView.LayoutParameters as RelativeLayout.LayoutParams;
            layoutParams.Width = drawable.Bitmap.Width;
            layoutParams.Height = drawable.Bitmap.Height;

            // After a quarter turn the image appears with its sides swapped. The fit therefore
            // uses the rotated size, while the layout keeps the unrotated dimensions and the
            // view's Rotation turns it about its center.
            bool swapDimensions = (RotateDegrees == 90 || RotateDegrees == 270);
            float layoutWidth = (swapDimensions ? layoutParams.Height : layoutParams.Width);
            float layoutHeight = (swapDimensions ? layoutParams.Width : layoutParams.Height);
            float availableWidth = cropContainer.Width;
            float availableHeight = cropContainer.Height;
            float maxWidthMultiplier = availableWidth / layoutWidth;
            float maxHeightMultiplier = availableHeight / layoutHeight;
            // Example: a 1000x500 bitmap in an 800x800 container at 0 degrees gives min(0.8, 1.6)
            // = 0.8, so 740x370 after the 0.925 factor, with side margins 30 and vertical margins
            // 215. At 90 degrees it is min(1.6, 0.8) = 0.8, giving the same 740x370 layout, which
            // shows on screen as 370x740.
            float multiplier = Math.Min(maxWidthMultiplier, maxHeightMultiplier);
            float dwidth = layoutParams.Width * multiplier * 0.925f;
            float dheight = layoutParams.Height * multiplier * 0.925f;
            layoutParams.Width = (int)dwidth;
            layoutParams.Height = (int)dheight;
            layoutParams.LeftMargin = layoutParams.RightMargin = (cropContainer.Width - (int)dwidth) / 2;
            layoutParams.TopMargin = layoutParams.BottomMargin = (cropContainer.Height - (int)dheight) / 2;

            bitmapView.TranslationX = bitmapView.TranslationY = 0.0f;
            // Flip is stored as a negative view scale. The pinch handler multiplies the scale, so
            // the sign is kept.
            bitmapView.ScaleX = (FlipHorizontal ? -1.0f : 1.0f);
            bitmapView.ScaleY = (FlipVertical ? -1.0f : 1.0f);
            bitmapView.Rotation = RotateDegrees;
            cropOverlayView.CropRect.Set(layoutParams.LeftMargin, layoutParams.TopMargin, layoutParams.LeftMargin + layoutParams.Width, layoutParams.TopMargin + layoutParams.Height);
            // The overlay starts as the unrotated layout rect. For quarter turns it is rotated
            // about its own center, so the 740x370 rect above becomes 370x740 with the same center
            // and matches the rotated image.
            if (swapDimensions)
            {
                Matrix flipRotateMatrix = new Matrix();
                float cx = cropOverlayView.CropRect.Left + (cropOverlayView.CropRect.Width() / 2.0f);
                float cy = cropOverlayView.CropRect.Top + (cropOverlayView.CropRect.Height() / 2.0f);
                flipRotateMatrix.PostTranslate(-cx, -cy);
                flipRotateMatrix.PostRotate(RotateDegrees);
                flipRotateMatrix.PostTranslate(cx, cy);
                flipRotateMatrix.MapRect(cropOverlayView.CropRect);
            }
            // Redraws the overlay and lays out the container again, so the new margins and sizes
            // take effect.
            cropOverlayView.Invalidate();
            cropContainer.RequestLayout();
        }

        private void SetupButtons()
        {
            ImageButton aspectRatioButton = this.FindViewByIdRecursive<ImageButton>(Resource.Id.CropAspectRatioButton);
            aspectRatioButton.Click += (sender, args) =>
            {
                AskForAspectRatio();
            };
            ImageButton rotateButton = this.FindViewByIdRecursive<ImageButton>(Resource.Id.CropRotateButton);
            rotateButton.Click += (sender, args)  =>
            {
                // Cycles through 0, 90, 180 and 270, then back to 0; MapCropRect distinguishes
                // only these four values.
                RotateDegrees += 90;
                if (RotateDegrees == 360)
                {
                    RotateDegrees = 0;
                }
                HandleLayoutChange();
            };
            ImageButton flipHorizontalButton = this.FindViewByIdRecursive<ImageButton>(Resource.Id.CropFlipHorizontalButton);
            flipHorizontalButton.Click += (sender, args)  =>
            {
                FlipHorizontal = !FlipHorizontal;
                HandleLayoutChange();
            };
            ImageButton flipVerticalButton = this.FindViewByIdRecursive<ImageButton>(Resource.Id.CropFlipVerticalButton);
            flipVerticalButton.Click += (sender, args)  =>
            {
                FlipVertical = !FlipVertical;
                HandleLayoutChange();
            };
        }

        private void SetupGestures()
        {
            // Pinch and pan may run at the same time, so one two-finger gesture can zoom and move
            // the image together.
            scaleGesture.AllowSimultaneousExecution(panImageGesture);
            scaleGesture.Updated += (gesture, touches) =>
            {
                if (gesture.State == GestureRecognizerState.Executing)
                {
                    // Multiplying keeps a negative flip scale negative. This zoom and the pan
                    // below change only the view transform, which MapCropRect reads back through
                    // GetHitRect.
                    bitmapView.ScaleX *= scaleGesture.ScaleMultiplier;
                    bitmapView.ScaleY *= scaleGesture.ScaleMultiplier;
                }
            };

            // Needs two touches, so a single-finger drag does not move the image.
            panImageGesture.MinimumNumberOfTouchesToTrack = 2;
            panImageGesture.Updated += (gesture, touches) =>
            {
                if (gesture.State == GestureRecognizerState.Executing)
                {
                    bitmapView.TranslationX += panImageGesture.DeltaX;
                    bitmapView.TranslationY += panImageGesture.DeltaY;
                }
            };
        }

        /// <summary>
        /// Converts the overlay rect into FinalBitmap pixels. It clips the overlay to the image's
        /// on-screen hit rect, which includes rotation, scale and translation, and expresses the
        /// result as fractions of that rect. It then maps the fractions back through the rotation
        /// and the flips, so the result does not depend on the size of the displayed copy.
        /// </summary>
        private RectF MapCropRect()
        {
            RectF cropRect = new RectF(cropOverlayView.CropRect);
            Rect imageRect = new Rect();
            bitmapView.GetHitRect(imageRect);
            RectF imageRectF = new RectF(imageRect.Left, imageRect.Top, imageRect.Right, imageRect.Bottom);
            cropRect.Intersect(imageRectF);
            float percentX = (cropRect.Left - imageRectF.Left) / imageRectF.Width();
            float percentY = (cropRect.Top - imageRectF.Top) / imageRectF.Height();
            float percentWidth = cropRect.Width() / imageRectF.Width();
            float percentHeight = cropRect.Height() / imageRectF.Height();
            // Example: hit rect (100,0)-(500,300) and overlay (200,75)-(400,225) give fractions
            // 0.25, 0.25, 0.5 and 0.5. On a 2000x1500 FinalBitmap that is (500,375)-(1500,1125).
            if (RotateDegrees == 0)
            {
                // mapped crop rect is correct
                float left = FinalBitmap.Width * percentX;
                float top = FinalBitmap.Height * percentY;
                cropRect.Set(left, top, left + FinalBitmap.Width * percentWidth, top + FinalBitmap.Height * percentHeight);
            }
            else if (RotateDegrees == 90)
            {
                // flip the percents and invert the y
                float left = FinalBitmap.Width * percentY;
                // At 90 degrees, screen x measured from the left becomes bitmap y measured from
                // the bottom, and screen y becomes bitmap x.
                float top = FinalBitmap.Height - (FinalBitmap.Height * percentX + FinalBitmap.Height * percentWidth);
                cropRect.Set(left, top, left + FinalBitmap.Width * percentHeight, top + FinalBitmap.Height * percentWidth);
            }
            else if (RotateDegrees == 180)
            {
                // A half turn mirrors both axes, so each fraction is measured from the opposite
                // edge. With the example fractions: left = 2000 - (500 + 1000) = 500, and top =
                // 1500 - (375 + 750) = 375.
                float left = FinalBitmap.Width - (FinalBitmap.Width * percentX + FinalBitmap.Width * percentWidth);
                float top = FinalBitmap.Height - (FinalBitmap.Height * percentY + FinalBitmap.Height * percentHeight);
                cropRect.Set(left, top, left + FinalBitmap.Width * percentWidth, top + FinalBitmap.Height * percentHeight);
            }
            else // 270 degrees
            {
                // flip the percents and invert the x
                float left = FinalBitmap.Width - (FinalBitmap.Width * percentY + FinalBitmap.Width * percentHeight);
                // At 270 degrees, screen y becomes bitmap x counted from the right edge, and
                // screen x becomes bitmap y counted from the top.
                float top = FinalBitmap.Height * percentX;
                cropRect.Set(left, top, left + FinalBitmap.Width * percentHeight, top + FinalBitmap.Height * percentWidth);
            }

            // reapply flip
            if (FlipHorizontal)
            {
                // Mirrors the rect across the bitmap's vertical center line. On a 2000-wide
                // bitmap, x 0..400 becomes 1600..2000.
                cropRect.Set(FinalBitmap.Width - cropRect.Right, cropRect.Top, FinalBitmap.Width - cropRect.Right + cropRect.Width(), cropRect.Bottom);
            }
            if (FlipVertical)
            {
                // Applies the same mirroring across the horizontal center line, independently of
                // the horizontal flip.
                cropRect.Set(cropRect.Left, (FinalBitmap.Height - cropRect.Bottom), cropRect.Right, (FinalBitmap.Height - cropRect.Bottom) + cropRect.Height());
            }
            return cropRect;
        }

        /// <summary>
        /// Sets the overlay to the largest centered rect of the chosen ratio inside the image's
        /// current on-screen bounds. A percent of 0 gives the whole image rect.
        /// </summary>
        private void SetAspectRatio(float percent, bool handleLayoutChange)
        {
            if (handleLayoutChange)
            {
                HandleLayoutChange();
            }

            Rect imageRect = new Rect();
            bitmapView.GetHitRect(imageRect);
            RectF imageRectF = new RectF(imageRect.Left, imageRect.Top, imageRect.Right, imageRect.Bottom);

            // figure out the percent to set the crop rect in the image rect
            float width = (percent == 0.0f ? imageRectF.Width() : imageRectF.Height() * percent);
            // width and height only fix a shape (width:height = 1 : percent), and the multiplier
            // scales it to fit. For an 800x600 image at 1:1, width = height = 600 and min(1.333,
            // 1) = 1, giving a 600x600 rect with 100 px side margins.
            float height = (percent == 0.0f ? imageRectF.Height() : width * percent);
            float maxWidthMultiplier = imageRectF.Width() / width;
            float maxHeightMultiplier = imageRectF.Height() / height;
            float multiplier = Math.Min(maxWidthMultiplier, maxHeightMultiplier);

            // scale the width and height so they fit
            float dwidth = width * multiplier;
            float dheight = height * multiplier;

            // center the rect
            float horizontalMargin = (imageRectF.Width() - dwidth) * 0.5f;
            float verticalMargin = (imageRectF.Height() - dheight) * 0.5f;

            // Offsetting by the hit rect puts the overlay in container coordinates, the same space
            // HandleLayoutChange writes to.
            cropOverlayView.CropRect.Set(horizontalMargin + imageRectF.Left, verticalMargin + imageRectF.Top, horizontalMargin + imageRectF.Left + dwidth, verticalMargin + imageRectF.Top + dheight);
            cropOverlayView.Invalidate();
        }

        private void AskForAspectRatio()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(Context);
            builder.SetTitle(Resource.String.ChooseAspectRatio);
            builder.SetItems(aspectRatioStrings, (sender, args) =>
            {
                // Which is the tapped index. The Cancel index equals the percents array length and
                // is ignored, so the overlay stays as it was.
                if (args.Which >= 0 && args.Which < aspectRatioPercents.Length)
                {
                    // Passing true re-fits the layout first, which also clears any pinch or pan
                    // before the ratio rect is computed.
                    SetAspectRatio(aspectRatioPercents[args.Which], true);
                }
            });
            builder.Show();
        }

        /// <summary>
        /// Marks the crop finished and computes FinalRectangle from the overlay. Unless
        /// RectangleOnly is set, it replaces FinalBitmap off the UI thread with the cropped,
        /// rotated, flipped and resized result while a progress dialog shows. Dismissed is raised
        /// with false in both cases.
        /// </summary>
        private async void FinishCropInternal()
        {
            Finished = true;
            FinalRectangle = MapCropRect();
            if (!RectangleOnly)
            {
                var progress = ProgressDialog.Show(Context, Resources.GetString(Resource.String.CropProgressTitle), string.Empty);
                await Task.Factory.StartNew(() =>
                {
                    // Crop clamps FinalRectangle in place. ResizeBitmap with recycle true frees
                    // the bitmap it replaces, but only when it makes a smaller copy.
                    FinalBitmap = CropBitmap(FinalBitmap, FinalRectangle, RotateDegrees, FlipHorizontal, FlipVertical, CropScaleX, CropScaleY);
                    FinalBitmap = ResizeBitmap(FinalBitmap, DigitalRubyShared.YouDoodle.Settings.Instance.MaxImageSize, true);
                });
                // The dialog closes only after both the crop and the resize have finished.
                progress.Dismiss();
            }
            Logger.WriteLine("Crop finished, bitmap handle: {0}", FinalBitmap.Handle);
            Dismissed?.Invoke(this, false);
        }

        private void FinishCrop()
        {
            // With ShowConfirm, the crop runs only if the user accepts the not-undoable prompt;
            // nothing is passed for declining.
            if (ShowConfirm)
            {
                UIUtility.ShowNotUndoableConfirm(() =>
                {
                    FinishCropInternal();
                }, null);
            }
            else
            {
                FinishCropInternal();
            }
        }

        /// <summary>
        /// Deferred on the UI thread: at 200 ms the image and overlay are re-fitted, and at 500 ms
        /// a nonzero AspectRatio is reapplied. The ratio uses the fitted image's hit rect, so it
        /// must run after the layout step; false avoids re-fitting a second time.
        /// </summary>
        private void UpdateCropLayout()
        {
            UIUtility.RunOnUIThreadWithDelay(200, () =>
            {
                HandleLayoutChange();
            });
            UIUtility.RunOnUIThreadWithDelay(500, () =>
            {
                float v = AspectRatio;
                if (v != 0.0f)
                {
                    SetAspectRatio(v, false);
                }
            });
        }
    }
}
