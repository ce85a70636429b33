/*
 * Shows a modal panel with a horizontal bar of tool buttons above a content area. Tapping a button
 * swaps in that tool's settings controller, which DrawToolUtility resolves from the button id: the
 * controller type, its layout and its caption. On first set-up the tool saved in Settings is
 * selected through the same click handler. The active controller and the DrawManager are exposed
 * for callers.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class DrawSettingsView : ModalView
    {
        private View currentToolView;
        private ViewGroup innerContent;

        private void SelectTool(DrawTool tool)
        {
            // Finds the button whose id maps to the saved current tool inside the scroll view's
            // first child, then goes through the click handler as if it had been tapped.
            View clickedView = ((((FindViewById<HorizontalScrollView>(Resource.Id.Tools)).GetChildAt(0)) as ViewGroup).FindViewById(DrawToolUtility.GetButtonFromDrawTool(Settings.Instance.CurrentTool)));
            DrawToolButtonClicked(clickedView, EventArgs.Empty);
        }

        private void DrawToolButtonClicked(object sender, EventArgs args)
        {
            View view = sender as View;
            // Tapping the tool that is already active does nothing, so its controller is not
            // rebuilt and edits not yet saved are kept.
            if (currentToolView == view)
            {
                return;
            }

            DrawTool tool = DrawToolUtility.GetDrawToolFromId(view.Id);
            Type controllerType = DrawToolUtility.GetTypeFromDrawTool(tool);

            view.SetBackgroundResource(Resource.Drawable.bottombarselected);

            int layoutId = DrawToolUtility.GetLayoutFromDrawTool(tool);

            // Removes the previous controller from the content area before the new one is added.
            innerContent.RemoveViews(0, innerContent.ChildCount);

            // fix up current tool button
            if (currentToolView != null)
            {
                // The old button's background is cleared and then set back to the normal button
                // drawable, so only the new button shows the selected look.
                currentToolView.SetBackgroundColor(Android.Graphics.Color.Transparent);
                currentToolView.SetBackgroundResource(Resource.Drawable.bottombarbutton);
            }

            // get the inner layout and the controller
            BaseToolSettingsView controller = Activator.CreateInstance(controllerType, Context) as BaseToolSettingsView;
            currentToolView = view;
            // Inflating with the controller as root attaches the layout to it and returns the
            // controller. The clipping and the 50-point bottom padding therefore apply to the
            // controller itself.
            ViewGroup innerLayout = View.Inflate(Context, layoutId, controller) as ViewGroup;
            innerLayout.SetClipChildren(false);
            innerLayout.SetPadding(0, 0, 0, (int)UIUtility.PointsToPixels(50.0f));

            // add the inner layout to the content area
            innerContent.AddView(controller);

            // keep track of the current controller
            CurrentToolSettingsView = controller;

            // set the tool and draw manager for the controller
            controller.DrawTool = tool;
            // Each new controller receives the DrawManager that is current when the tool is
            // switched.
            controller.DrawManager = DrawManager;

            // tool caption
            FindViewById<TextView>(Resource.Id.CurrentToolName).Text = DrawToolUtility.GetCaptionFromDrawTool(tool);
        }

        protected override void Initialize(int layoutId)
        {
            // The panel always inflates its own drawsettingsview layout.
            base.Initialize(Resource.Layout.drawsettingsview);

            innerContent = FindViewById<ViewGroup>(Resource.Id.InnerToolContent);

            HorizontalScrollView toolsScroll = FindViewById<HorizontalScrollView>(Resource.Id.Tools);
            toolsScroll.HorizontalScrollBarEnabled = false;

            ViewGroup tools = (toolsScroll.GetChildAt(0) as ViewGroup);
            // Every child of the tool bar's container is cast to ImageButton and wired to the same
            // handler. The button's id is what picks the tool.
            for (int i = 0; i < tools.ChildCount; i++)
            {
                (tools.GetChildAt(i) as ImageButton).Click += DrawToolButtonClicked;
            }

            SelectTool(Settings.Instance.CurrentTool);

            // Brings the tool bar to the front so it draws above the tool content, which has
            // clipping turned off.
            BringChildToFront(FindViewById(Resource.Id.Tools));
        }

        /// <summary>
        /// Consuming every touch keeps taps from reaching the views behind the modal.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            // always consume taps, because it's a modal view
            return true;
        }

        public DrawSettingsView(Context context) : base(context) { }
        public DrawSettingsView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public DrawSettingsView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public BaseToolSettingsView CurrentToolSettingsView { get; private set; }

        public DrawManager DrawManager { get; set; }
    }
}
