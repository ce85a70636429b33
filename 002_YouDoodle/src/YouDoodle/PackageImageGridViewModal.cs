/*
 * A modal showing the grid of images for one category, with List and Category passed straight to
 * the inner grid view. OK is hidden, and a pick clicks it programmatically unless
 * StayVisibleOnImagePicked is set. That flag has no field of its own and is stored as the Cancel
 * button's text.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Util;

using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class PackageImageGridViewModal : ModalView
    {
        private PackageImagesForCategoryGridView gridView;

        protected override void Initialize(int layoutId)
        {
            base.Initialize(Resource.Layout.PackageImageGridView);
            gridView = this.FindViewByIdRecursive<PackageImagesForCategoryGridView>(Resource.Id.PackageImagesForCategoryGridView);
            OkButton.Visibility = Android.Views.ViewStates.Gone;
            gridView.ImagePicked += (bitmap, image) =>
            {
                // clicking an item causes the dialog tap to trigger and the dialog to dismiss, not good.
                if (!StayVisibleOnImagePicked)
                {
                    // Here the modal closes before ImagePicked is raised, the reverse of the
                    // categories modal's order.
                    OkButton.PerformClick();
                }
                ImagePicked?.Invoke(bitmap, image);
            };
        }

        public PackageImageGridViewModal(Context context) : base(context)
        {
        }

        public PackageImageGridViewModal(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PackageImageGridViewModal(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public event System.Action<Bitmap, PackageImage> ImagePicked;

        public PackageImageList List
        {
            get { return gridView.List; }
            set { gridView.List = value; }
        }

        public string Category
        {
            get { return gridView.Category; }
            set { gridView.Category = value; }
        }

        public bool StayVisibleOnImagePicked
        {
            // True whenever the Cancel button does not show the plain cancel string, as after the
            // setter writes the back label; any other text would also read as true.
            get { return CancelButton.Text != Resources.GetString(Resource.String.CancelTitle); }
            set
            {
                if (value)
                {
                    // Setting true relabels Cancel as a back action.
                    CancelButton.Text = "< " + Resources.GetString(Resource.String.BackTitle);
                }
                else
                {
                    CancelButton.Text = Resources.GetString(Resource.String.CancelTitle);
                }
            }
        }
    }
}
