/*
 * Provides two overlays that fill their parent. One swallows every touch without passing it on.
 * The other is a half-transparent dialog backdrop that lets its children handle touches while
 * blocking the views behind it. The dialog finds its content, padding view, buttons and title by
 * id, and reports OK or Cancel through an overridable OnDismiss hook followed by the Dismissed
 * delegate.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;

using Java.IO;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Touch eating view
    /// </summary>
    public class TouchEatingView : View
    {
        public TouchEatingView(Context context) : base(context) { Initialize(); }
        public TouchEatingView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(); }
        public TouchEatingView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(); }

        private void Initialize()
        {
            this.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            this.SetBackgroundColor(Android.Graphics.Color.Transparent);
        }

        /// <summary>
        /// Claims every touch, so nothing underneath receives it.
        /// </summary>
        public override bool OnTouchEvent(MotionEvent e)
        {
            return true;
        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Returns without calling the base, so not even this view's own OnTouchEvent runs.
            return true;
        }
    }

    /// <summary>
    /// Modal view, use to asked for simple YES and NO answers
    /// </summary>
    public class ModalView : RelativeLayout
    {
        private View content;
        protected TextView titleLabel;

        public ModalView(Context context) : base(context) { Initialize(0); }
        public ModalView(Context context, IAttributeSet attrs) : base(context, attrs) { Initialize(0); }
        public ModalView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { Initialize(0); }

        /// <summary>
        /// Runs before Dismissed is raised; cancel is true for the Cancel button and false for OK.
        /// </summary>
        protected virtual void OnDismiss(bool cancel)
        {

        }

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // Children get the touch first; returning true either way keeps it from reaching views
            // behind the modal.
            base.DispatchTouchEvent(e);
            return true;
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);
            if (!DisablePadding)
            {
                // Delayed so the new layout settles before margins are computed from the content
                // view.
                UIUtility.RunOnUIThreadWithDelay(50,() => UIUtility.UpdateMarginsForModal(this, content));
            }
        }

        /// <summary>
        /// The base constructors pass 0, so nothing is inflated and the lookups below search only
        /// existing children.
        /// </summary>
        protected virtual void Initialize(int layoutId)
        {
            // Black at alpha 128 dims whatever lies behind the modal.
            this.SetBackgroundColor(new Android.Graphics.Color(0, 0, 0, 128));
            this.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

            if (layoutId != 0)
            {
                Inflate(Context, layoutId, this);
            }
            content = UIUtility.FindViewByIdRecursive<LinearLayout>(this, Resource.Id.modalContentView);
            int pixels = (int)UIUtility.PointsToPixels(4.0f);
            // Padding goes to the first view found among the padding view, the color picker border
            // and, last, the content view.
            View padView = UIUtility.FindViewByIdRecursive<View>(this, Resource.Id.modalContentPadding) ??
                UIUtility.FindViewByIdRecursive<View>(this, Resource.Id.colorPickerBorder);
            if (padView == null)
            {
                padView = content;
            }
            padView.SetPadding(pixels, pixels, pixels, pixels);
            OkButton = UIUtility.FindViewByIdRecursive<Button>(this, Resource.Id.modalContentOkButton);
            CancelButton = UIUtility.FindViewByIdRecursive<Button>(this, Resource.Id.modalContentCancelButton);
            titleLabel = UIUtility.FindViewByIdRecursive<TextView>(this, Resource.Id.modalContentTitle);
            // When this is false, the OK button gets no handler here and its clicks raise neither
            // OnDismiss nor Dismissed.
            if (AutoDismissOK)
            {
                OkButton.Click += (sender, e) => { OnDismiss(false); Dismissed?.Invoke(this, false); };
            }
            // Cancel always dismisses with cancel set to true.
            CancelButton.Click += (sender, e) => { OnDismiss(true); Dismissed?.Invoke(this, true); };
        }

        /// <summary>
        /// Result of the yes/no action
        /// </summary>
        public ModalDismissedDelegate Dismissed { get; set; }

        /// <summary>
        /// Title
        /// </summary>
        public string Title
        {
            get { return titleLabel.Text; }
            set { titleLabel.Text = value; }
        }

        /// <summary>
        /// Ok button
        /// </summary>
        public Button OkButton { get; private set; }

        /// <summary>
        /// Cancel button
        /// </summary>
        public Button CancelButton { get; private set; }

        /// <summary>
        /// Read once in Initialize during construction, so a value that changes later has no effect
        /// on the OK button.
        /// </summary>
        public virtual bool AutoDismissOK { get { return true; } }

        /// <summary>
        /// Whether to disable padding
        /// </summary>
        public bool DisablePadding { get; set; }
    }
}
