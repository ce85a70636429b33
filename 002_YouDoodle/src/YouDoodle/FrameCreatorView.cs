/*
 * Lets the user fill the transparent holes of a frame image with photos. SetFrame must run first,
 * because it stores the scroll view, shows the frame and allocates the mask buffer. A finished tap
 * on a pixel whose value is exactly zero flood-fills from that point into the mask and crops the
 * mask to the filled bounds. It then opens a photo import whose result is placed in a movable view
 * shaped by that cropped mask. Tapping an existing insert imports a replacement photo and keeps
 * its transform. GetBitmapsAsync returns the frame together with a frame-sized bitmap of all
 * inserts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class FrameCreatorView : RelativeLayout
    {
        /// <summary>
        /// Flood fill compares alpha only, so regions are bounded by transparency and not by color.
        /// </summary>
        private readonly FloodFillHelper floodFillHelper = new FloodFillHelper { CompareAlphaOnly = true };
        internal readonly TapGestureRecognizer tapGesture = new TapGestureRecognizer();

        /// <summary>
        /// Every inserted photo view, in the order added; BurnViews draws them and HasInserts
        /// counts them.
        /// </summary>
        private readonly List<RotateScaleMoveView> inserts = new List<RotateScaleMoveView>();
        /// <summary>
        /// Alpha8 buffer the size of the frame, cleared and reused by every flood fill.
        /// </summary>
        private Bitmap mask;
        private BitmapTextureView frameTextureView;
        private float scale;
        private UIScrollView sv;

        void Initialize()
        {
            frameTextureView = new BitmapTextureView(Context);
            AddView(frameTextureView);
            // AddView without parameters assigns default layout parameters, so they exist here and
            // can be made to fill this layout.
            frameTextureView.LayoutParameters.Width = frameTextureView.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
            tapGesture.PlatformSpecificView = this;
            tapGesture.Updated += (gesture, touches) =>
            {
                // Acting only on Ended runs one import per tap rather than one for each
                // intermediate state.
                if (gesture.State == GestureRecognizerState.Ended)
                {
                    HandleTap();
                }
            };
            // The grid bitmap is tiled in both directions as the background, so it shows through
            // the frame's transparent areas.
            Android.Graphics.Drawables.BitmapDrawable bitmapDrawable = new Android.Graphics.Drawables.BitmapDrawable(BitmapFactory.DecodeResource(Context.Resources, Resource.Drawable.DarkTransparentGrid));
            bitmapDrawable.SetTileModeXY(Shader.TileMode.Repeat, Shader.TileMode.Repeat);
            Background = bitmapDrawable;
        }

        void HandleFramePhoto(RotateScaleMoveView v, float x, float y, float aspectRatio, Bitmap b, Bitmap finalMask)
        {
            // An import that yields no bitmap is ignored.
            if (b == null) { return; }

            // A null view means a new hole was tapped; otherwise only the photo of an existing
            // insert changes.
            if (v == null)
            {
                v = new RotateScaleMoveView(Context);
                v.TransformUsesContentView = true;
                v.Scale = scale;
                v.FitScale = FitScale;
                v.Tapped += (sender, e) =>
                {
                    // The lambda captures the variable v after it has been assigned the new view,
                    // so a later tap passes a non-null view and ImportPhoto skips the flood fill.
                    ImportPhoto(v, 0, 0, aspectRatio);
                };
                // The tap waits for the scroll view's double tap to fail, so a double tap does not
                // also start an import.
                v.TapGesture.RequireGestureRecognizerToFail = sv.DoubleTapGesture;
                ImageViewWithMask iv = new ImageViewWithMask(Context);
                iv.Mask = finalMask;
                iv.Bitmap = b;
                // The insert is exactly the cropped mask's size, and the translation places it at
                // the filled region's top-left corner in frame pixels.
                v.LayoutParameters = new RelativeLayout.LayoutParams(finalMask.Width, finalMask.Height);
                v.TranslationX = x;
                v.TranslationY = y;
                v.ContentView = iv;
                v.EditView.Visibility = ViewStates.Gone;
                AddView(v);
                inserts.Add(v);
            }
            else
            {
                // only replace the photo inside the frame, keep all transformations
                (v.ContentView as ImageViewWithMask).Bitmap = b;
            }
        }

        void ImportPhoto(RotateScaleMoveView v, int x, int y, float aspectRatio)
        {
            // When v is non-null these stay empty and null; HandleFramePhoto's replace branch uses
            // neither of them.
            Rectangle maskRect = new Rectangle();
            Bitmap finalMask = null;

            if (v == null)
            {
                // flood fill to find size of photo to use
                IntPtr frameData = frameTextureView.Bitmap.LockPixels();
                IntPtr maskData = mask.LockPixels();
                // Zeroing the whole mask removes any earlier fill before the new one is written.
                MemoryUtility.SetMemory(maskData, 0, (uint)mask.ByteCount);
                floodFillHelper.Initialize(frameData, maskData, frameTextureView.Bitmap.Width, frameTextureView.Bitmap.Height, x, y, 99.99f);
                // Returns the bounding rectangle of the filled pixels, which is used to crop the
                // mask.
                maskRect = floodFillHelper.FloodFill();
                mask.UnlockPixels();
                frameTextureView.Bitmap.UnlockPixels();
                // For example, a fill bounded by (40, 60) with a size of 200×100 yields a 200×100
                // mask placed at (40, 60).
                finalMask = Bitmap.CreateBitmap(mask, maskRect.X, maskRect.Y, maskRect.Width, maskRect.Height);
                // Height over width: the 200×100 example gives 0.5, which is passed to the import
                // and kept for later replacements.
                aspectRatio = (float)finalMask.Height / finalMask.Width;
            }

            // import a photo
            ImportProperties import = new ImportProperties
            {
                Activity = UIUtility.Activity,
                AllowSolidColor = false,
                AspectRatio = aspectRatio,
                ImportAction = (ImportResult r) =>
                {
                    // Only the first returned bitmap is used; when there is none, FirstOrDefault
                    // yields null and HandleFramePhoto returns.
                    HandleFramePhoto(v, maskRect.X, maskRect.Y, aspectRatio, r.Bitmaps.FirstOrDefault(), finalMask);
                }
            };
            IntentController.Instance.ImportPhoto(import);
        }

        void HandleTap()
        {
            int x = (int)tapGesture.TapX;
            int y = (int)tapGesture.TapY;
            // GetPixel returns packed ARGB, so only a fully zero pixel starts an import; any other
            // value, even a transparent one with color bits set, returns.
            int c = frameTextureView.Bitmap.GetPixel(x, y);
            if (c != 0)
            {
                return;
            }

            ImportPhoto(null, x, y, 0.0f);
        }

        private KeyValuePair<Bitmap, Bitmap> BurnViews()
        {
            // The result pairs the frame bitmap itself with a new transparent ARGB layer of the
            // same size that holds the drawn inserts.
            AndroidDrawCanvas c = new AndroidDrawCanvas(Bitmap.CreateBitmap(frameTextureView.Bitmap.Width, frameTextureView.Bitmap.Height, Bitmap.Config.Argb8888));
            c.DrawViews(inserts, null);
            return new KeyValuePair<Bitmap, Bitmap>(frameTextureView.Bitmap, c.Bitmap);
        }

        public FrameCreatorView(Context context) : base(context) { Initialize(); }
        public FrameCreatorView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public FrameCreatorView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Children get the touch first, so inserts can handle their own gestures; the tap
            // gesture then sees the same event, and returning true claims the whole touch stream.
            base.DispatchTouchEvent(e);
            this.ProcessMotionEvent(tapGesture, e);
            return true;
        }

        public void SetFrame(Bitmap frame, UIScrollView sv)
        {
            this.sv = sv;
            LayoutParameters = new ViewGroup.LayoutParams(frame.Width, frame.Height);
            frameTextureView.Bitmap = frame;
            // The mask is reallocated for each frame, so its size always matches the frame.
            mask = Bitmap.CreateBitmap(frame.Width, frame.Height, Bitmap.Config.Alpha8);
            tapGesture.RequireGestureRecognizerToFail = sv.DoubleTapGesture;
            RequestLayout();
        }

        public Task<KeyValuePair<Bitmap, Bitmap>> GetBitmapsAsync()
        {
            // The task is started here before it is returned, so callers only await the result.
            Task<KeyValuePair<Bitmap, Bitmap>> t = new Task<KeyValuePair<Bitmap, Bitmap>>(() => { return BurnViews(); });
            t.Start();
            return t;
        }

        public float Scale
        {
            get { return scale; }
            set
            {
                if (value != scale)
                {
                    scale = value;
                    // The tap gesture is given the same scale whenever it changes.
                    tapGesture.PlatformSpecificViewScale = scale;
                }
            }
        }

        public float FitScale { get; set; }

        public bool HasInserts
        {
            get { return inserts.Count != 0; }
        }
    }
}
