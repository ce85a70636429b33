/*
 * Hosts option panels that slide in at the side of the screen. SidePanel is a frame layout that
 * draws a left border and reports settled size changes. SidePanelController is the base for insert
 * controllers whose options live in that panel. Start builds the panel content through the
 * abstract CreateSidePanelView, hooks up resizing, turns the cancel button into a toggle, and
 * opens the panel. A layout width of 0 means hidden, and toggling animates LayoutParameters.Width
 * between 0 and the computed width. Finish collapses the panel and removes its content.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class SidePanel : FrameLayout
    {
        /// <summary>
        /// Draws the 3-pixel dark gray stroke configured in Initialize.
        /// </summary>
        private readonly Android.Graphics.Paint borderPainter = new Android.Graphics.Paint(Android.Graphics.PaintFlags.AntiAlias);
        public EventHandler SizeChanged;

        private void Initialize()
        {
            borderPainter.StrokeWidth = 3.0f;
            borderPainter.Color = Android.Graphics.Color.DarkGray;
            borderPainter.SetStyle(Android.Graphics.Paint.Style.Stroke);
            // The 3-pixel left padding keeps child views clear of the border stroke.
            SetPadding(3, 0, 0, 0);
            // Frame layouts normally skip OnDraw; without this call the border would never be
            // drawn.
            SetWillNotDraw(false);
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            // No notification is sent while an animation is attached, so the frames of a width
            // animation don't each notify. Otherwise the notification is deferred 20 ms.
            if (Animation == null)
            {
                // wait for it to shrink or expand before notifying of size change
                UIUtility.RunOnUIThreadWithDelay(20, () =>
                {
                    SizeChanged?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        protected override void OnDraw(Android.Graphics.Canvas canvas)
        {
            base.OnDraw(canvas);
            // A vertical line at x = 1 over the full height. Its 3-pixel stroke stays inside the
            // left padding.
            canvas.DrawLine(1, 0, 1, Height, borderPainter);
        }

        public SidePanel(Context context) : base(context)
        {
            Initialize();
        }

        public SidePanel(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public SidePanel(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
    }

    public abstract class SidePanelController : BaseInsertController
    {
        private Button cancelButton;

        /// <summary>
        /// Create the side panel contents here
        /// </summary>
        protected abstract void CreateSidePanelView();

        /// <summary>
        /// The panel takes 35% of the window width, or the full width if that share is under 200
        /// points. For example, 1080 px at 2.625 px per point gives 378 px ≈ 144 points, so the
        /// panel becomes 1080 px. At full width the cancel button is shown as the only way to
        /// collapse it; otherwise it is hidden.
        /// </summary>
        private int CalculateSidePanelSize()
        {
            int width = inputs.Activity.Window.DecorView.Width;
            int sideWidth = (int)(width * 0.35f);
            if (UIUtility.PixelsToPoints(sideWidth) < 200.0f)
            {
                sideWidth = width;
            }
            if (sideWidth == width)
            {
                // show the cancel button
                if (cancelButton != null)
                {
                    cancelButton.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                // hide the cancel button
                if (cancelButton != null)
                {
                    cancelButton.Visibility = ViewStates.Gone;
                }
            }
            return sideWidth;
        }

        /// <summary>
        /// Interpolates the view's layout width linearly from its actual width at construction to
        /// the target. For example, going from 0 to 378 puts the width at 189 at the halfway point.
        /// RequestLayout is called on every frame.
        /// </summary>
        private class ResizeWidthAnimation : Animation
        {

            int mWidth;
            int mStartWidth;
            private View mView;

            public ResizeWidthAnimation(View view, int width)
            {
                this.mView = view;
                this.mWidth = width;
                this.mStartWidth = view.Width;
            }

            protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
                int newWidth = mStartWidth + (int)((mWidth - mStartWidth) * interpolatedTime);
                mView.LayoutParameters.Width = newWidth;
                mView.RequestLayout();
            }

            public override void Initialize(int width, int height, int parentWidth, int parentHeight)
            {
                base.Initialize(width, height, parentWidth, parentHeight);
            }

            public override bool WillChangeBounds()
            {
                return true;
            }
        }

        /// <summary>
        /// When the target equals the current layout width, nothing animates and completion is not
        /// invoked.
        /// </summary>
        private void UpdateSidePanel(int width, Action completion = null)
        {
            if (width == inputs.SidePanel.LayoutParameters.Width)
            {
                // nothing to do, no change in width
                return;
            }
            ResizeWidthAnimation animation = new ResizeWidthAnimation(inputs.SidePanel, width);
            // The slide takes 350 ms. Completion runs when the animation ends.
            animation.Duration = 350;
            animation.AnimationEnd += (sender, e) =>
            {
                completion?.Invoke();
            };
            inputs.SidePanel.StartAnimation(animation);
        }

        /// <summary>
        /// The base finishes first; the panel is then collapsed and emptied so the next controller
        /// can fill it.
        /// </summary>
        protected override void Finish(bool cancel)
        {
            // finish the controller and then collapse the sidebar
            base.Finish(cancel);

            HideSidePanel();
            inputs.SidePanel.RemoveAllViews();
        }

        /// <summary>
        /// When the panel covers the whole screen, it is collapsed first, and the view is created
        /// in the collapse callback.
        /// </summary>
        protected override void CreateRotateScaleMoveViewWithContentView(Android.Views.View v, Action<RotateScaleMoveView> completion)
        {
            if (!SidePanelCoversFullScreen)
            {
                base.CreateRotateScaleMoveViewWithContentView(v, completion);
            }
            else
            {
                HideSidePanel(() => base.CreateRotateScaleMoveViewWithContentView(v, completion));
            }
        }

        public override void Start()
        {
            base.Start();

            // Content has to exist before the button lookups below, which search inside the side
            // panel.
            CreateSidePanelView();

            // resize the side panel when size changes
            inputs.SidePanel.SizeChanged = (sender, args) =>
            {
                if (inputs.SidePanel.LayoutParameters.Width > 0)
                {
                    // if the side panel is showing resize it
                    UpdateSidePanel(CalculateSidePanelSize());
                }
            };

            // hide the navbar cancel button and set up the cancel button
            var cancelCircleButton = UIUtility.FindViewByIdRecursive<Button>(inputs.SidePanel, Resource.Id.navCancelButton);
            cancelButton = UIUtility.FindViewByIdRecursive<Button>(inputs.SidePanel, Resource.Id.cancelButton);
            if (cancelCircleButton != null)
            {
                cancelCircleButton.Visibility = ViewStates.Gone;
            }
            if (cancelButton != null)
            {
                // This button now toggles the panel instead of cancelling.
                cancelButton.Text = "<->";
                cancelButton.SetTextSize(Android.Util.ComplexUnitType.Sp, 20.0f);
                cancelButton.Click += (sender, e) =>
                {
                    ToggleSidePanel();
                };
            }

            // the save button toggles the side panel
            UIUtility.FindViewByIdRecursive<Button>(inputs.NavigationBar, Resource.Id.navSaveButton).Click += (sender, e) =>
            {
                ToggleSidePanel();
            };

            // open the side panel
            ShowSidePanel();
        }

        /// <summary>
        /// Hide the side panel
        /// </summary>
        public void HideSidePanel(Action completion = null)
        {
            // When the panel is already hidden, nothing animates and only completion runs.
            if (inputs.SidePanel.LayoutParameters.Width > 0)
            {
                ToggleSidePanel(completion);
            }
            else
            {
                completion?.Invoke();
            }
        }

        /// <summary>
        /// Show the side panel
        /// </summary>
        public void ShowSidePanel(Action completion = null)
        {
            // When the panel is already showing, nothing animates and only completion runs.
            if (inputs.SidePanel.LayoutParameters.Width == 0)
            {
                ToggleSidePanel(completion);
            }
            else
            {
                completion?.Invoke();
            }
        }

        /// <summary>
        /// Show or hide the side panel view
        /// </summary>
        public void ToggleSidePanel(Action completion = null)
        {
            // A width of 0 opens the panel to the computed size. Any other width closes it to 0.
            int newWidth = (inputs.SidePanel.LayoutParameters.Width == 0 ? CalculateSidePanelSize() : 0);
            UpdateSidePanel(newWidth, completion);
        }

        public override int NavigationBarLayoutId
        {
            get
            {
                return Resource.Layout.NavbarSideLayout;
            }
        }

        /// <summary>
        /// Whether the side panel currently covers the full screen
        /// </summary>
        public bool SidePanelCoversFullScreen
        {
            get
            {
                // The panel counts as covering the screen once its layout width reaches the window
                // width.
                return inputs.SidePanel.LayoutParameters.Width >= inputs.Activity.Window.DecorView.Width;
            }
        }
    }
}
