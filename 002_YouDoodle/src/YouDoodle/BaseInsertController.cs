/*
 * Runs an insert mode on top of the drawing, in which images are added as movable, rotatable views
 * and later drawn into the canvas. Setup locks the scroll view, adds a touch-eating view,
 * collapses the bottom bar and stores a Finished callback that undoes all three. Start then fills
 * the navigation bar from the subclass layout and wires its buttons. Picked or cropped bitmaps
 * become RotateScaleMoveView children of the scroll container; Finish gathers those children,
 * renders them into the canvas unless cancelled, removes them and runs Finished once. The static
 * factories call Setup before Start because Start reads the state that Setup stores.
 */
using System;
using System.Linq;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Graphics.Drawables;
using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class BaseInsertController
    {
        /// <summary>
        /// Set only by Setup; every other method reads its views through it, so nothing here works
        /// until Setup has run.
        /// </summary>
        protected AppState inputs { get; private set; }
        /// <summary>
        /// The draw tool is recycled here for the length of insert mode and reactivated by the
        /// Finished callback built in Setup.
        /// </summary>
        private void OnStart()
        {
            inputs.ProjectView.DrawManager.DrawTool.Recycle();
            View.Inflate(inputs.ScrollViewContainer.Context, NavigationBarLayoutId, inputs.NavigationBar);
            // Finish leaves the bar at height 0, so the bar is sized to the first inflated child's
            // height to make the new buttons visible.
            inputs.NavigationBar.LayoutParameters.Height = inputs.NavigationBar.GetChildAt(0).LayoutParameters.Height;
            inputs.NavigationBar.RequestLayout();
            // The image and add buttons are optional in the subclass layout, so they are wired
            // only when found.
            var imageSelect = inputs.NavigationBar.FindViewByIdRecursive<ImageButton>(Resource.Id.NavigationBarSelectImageButton);
            if (imageSelect != null)
            {
                imageSelect.Click += (sender, e) =>
                {
                    PickImage();
                };
            }
            var addButton = inputs.NavigationBar.FindViewByIdRecursive<Button>(Resource.Id.NavigationBarSelectAddButton);
            if (addButton != null)
            {
                addButton.Click += (sender, e) =>
                {
                    AddTapped();
                };
            }
            // Cancel and Done are used without a null check, so every layout named by
            // NavigationBarLayoutId must contain both; Cancel discards the inserted views and Done
            // draws them into the canvas.
            inputs.NavigationBar.FindViewByIdRecursive<Button>(Resource.Id.NavigationBarSelectCancelButton).Click += (sender, e) =>
            {
                Finish(true);
            };
            inputs.NavigationBar.FindViewByIdRecursive<Button>(Resource.Id.NavigationBarSelectDoneButton).Click += (sender, e) =>
            {
                Finish(false);
            };
            if (inputs.Activity.ActionBar != null)
            {
                inputs.Activity.ActionBar.Hide();
            }
        }
        protected void CreateViewFromImage(Bitmap image)
        {
            if (image == null)
            {
                return;
            }
            // The bitmap goes through CropView.ResizeBitmap with a limit of 1024 before it is
            // shown.
            image = CropView.ResizeBitmap(image, 1024, true);
            var imageView = new ImageView(inputs.ScrollViewContainer.Context);
            imageView.SetImageBitmap(image);
            // Anti-aliasing and filtering smooth the bitmap when its container is later rotated or
            // scaled.
            var drawable = imageView.Drawable as BitmapDrawable;
            if (drawable != null)
            {
                drawable.SetAntiAlias(true);
                drawable.SetFilterBitmap(true);
            }
            CreateRotateScaleMoveViewWithContentView(imageView, null);
        }
        /// <summary>
        /// Subclasses can override this to wrap other content; completion, when given, receives the
        /// new view after it has been sized and placed.
        /// </summary>
        protected virtual void CreateRotateScaleMoveViewWithContentView(View v, Action<RotateScaleMoveView> completion)
        {
            var rotateView = new RotateScaleMoveView(inputs.ScrollViewContainer.Context);
            // The view is added before sizing so that its parent has already given it layout
            // parameters.
            inputs.ScrollViewContainer.AddView(rotateView);
            // The side length is half the smaller screen dimension, capped at 250 points and
            // converted to pixels; for example, a smaller dimension of 400 gives dim 200 and a
            // size of PointsToPixels(200).
            var dim = (int)(DeviceInfo.ScreenMinDimension * 0.5f);
            rotateView.LayoutParameters.Width = (int)UIUtility.PointsToPixels(Math.Min(dim, 250f));
            rotateView.LayoutParameters.Height = (int)UIUtility.PointsToPixels(Math.Min(dim, 250f));
            // This centres the view in the container: a 1000-pixel-wide container and a
            // 400-pixel-wide view give TranslationX = 500 - 200 = 300.
            rotateView.TranslationX = (int)(inputs.ScrollViewContainer.Width * 0.5f) - (rotateView.LayoutParameters.Width * 0.5f);
            rotateView.TranslationY = (int)(inputs.ScrollViewContainer.Height * 0.5f) - (rotateView.LayoutParameters.Height * 0.5f);
            rotateView.ContentView = v;
            if (completion != null)
            {
                completion(rotateView);
            }
        }
        protected void PickImage()
        {
            var properties = new ImportProperties
            {
                Activity = inputs.Activity,
                ImportAction = (ImportResult Result) =>
                {
                    // Only the first imported bitmap is used; with none, FirstOrDefault yields
                    // null and CreateViewFromImage returns without adding anything.
                    CreateViewFromImage(Result.Bitmaps.FirstOrDefault());
                }
            };
            IntentController.Instance.ImportPhoto(properties);
        }
        public void Setup(AppState inputs)
        {
            this.inputs = inputs;
            inputs.ScrollView.Enabled = false;
            var eater = new TouchEatingView(inputs.Activity);
            inputs.ScrollViewContainer.AddView(eater);
            // The original bar height is captured so that Finished, which closes over oldHeight
            // and the eater view, can restore both.
            int oldHeight = inputs.BottomBar.LayoutParameters.Height;
            inputs.BottomBar.LayoutParameters.Height = 0;
            inputs.BottomBar.RequestLayout();
            Finished = () =>
            {
                inputs.ProjectView.DrawManager.DrawTool.Activate();
                inputs.ScrollView.Enabled = true;
                inputs.ScrollViewContainer.RemoveView(eater);
                inputs.BottomBar.LayoutParameters.Height = oldHeight;
                inputs.BottomBar.RequestLayout();
            };
        }
        public virtual void Start()
        {
            OnStart();
        }
        public void StartWithImage(Bitmap image)
        {
            // Start runs first so the navigation bar exists whether the user then picks a new
            // image or crops the given one.
            Start();
            if (image == null)
            {
                // proceed to pick an image to use
                PickImage();
                return;
            }
            var cropper = new CropView(inputs.Activity);
            cropper.SetInputBitmap(image);
            // On dismissal the crop view is popped either way, and only a crop that was not
            // cancelled adds the cropped bitmap.
            cropper.Dismissed += (View view, bool cancel) =>
            {
                UIUtility.PopView(view);
                if (!cancel)
                {
                    CreateViewFromImage(cropper.FinalBitmap);
                }
            };
            UIUtility.PushView(cropper);
        }
        protected virtual void Finish(bool cancel)
        {
            // Rotate views are collected first and removed afterwards, because removing children
            // while walking them by index would shift the later indices and skip views.
            var allMoveViews = new System.Collections.Generic.List<RotateScaleMoveView>();
            for (int i = 0; i < inputs.ScrollViewContainer.ChildCount; i++)
            {
                var rotateView = inputs.ScrollViewContainer.GetChildAt(i) as RotateScaleMoveView;
                if (rotateView != null)
                {
                    allMoveViews.Add(rotateView);
                }
            }
            if (!cancel)
            {
                inputs.ProjectView.DrawManager.Canvas.DrawViews(allMoveViews, inputs.ScrollView);
            }
            foreach (var v in allMoveViews)
            {
                var parent = v.Parent as ViewGroup;
                parent.RemoveView(v);
            }
            if (inputs.Activity.ActionBar != null)
            {
                inputs.Activity.ActionBar.Show();
            }
            inputs.NavigationBar.RemoveAllViews();
            inputs.NavigationBar.LayoutParameters.Height = 0;
            inputs.NavigationBar.RequestLayout();
            // Finished is cleared after it runs, so the restore steps happen at most once even if
            // Finish is called again.
            if (Finished != null)
            {
                Finished();
                Finished = null;
            }
        }
        /// <summary>
        /// Builds the controller, then calls Setup before Start, which is the order Start depends
        /// on.
        /// </summary>
        public static T StartController<T>(AppState inputs) where T : BaseInsertController, new()
        {
            var t = new T();
            t.Setup(inputs);
            t.Start();
            return t;
        }
        public static T StartControllerWithImage<T>(AppState inputs, Bitmap image) where T : BaseInsertController, new()
        {
            var t = new T();
            t.Setup(inputs);
            t.StartWithImage(image);
            return t;
        }
        protected virtual void AddTapped()
        {
        }
        public Action Finished { get; set; }
        /// <summary>
        /// Subclasses return the layout that OnStart inflates into the navigation bar.
        /// </summary>
        public virtual int NavigationBarLayoutId { get { return 0; } }
    }
}
