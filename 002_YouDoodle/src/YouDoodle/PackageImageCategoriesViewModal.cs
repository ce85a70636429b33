/*
 * Wraps the categories list in a modal. It adds a categories container as a child, builds the base
 * modal, hides OK, and relays each picked image through its own ImagePicked. Unless
 * StayVisibleOnImagePicked is set, it then clicks the hidden OK button to close itself. PackageId
 * and StayVisibleOnImagePicked pass straight to the inner list, so they need Initialize to have
 * run first.
 */
using Android.Content;
using Android.Graphics;
using Android.Widget;
using Android.Util;

using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class PackageImageCategoriesViewModal : ModalView
    {
        private PackageImageCategoriesView categoriesView;

        protected override void Initialize(int layoutId)
        {
            // The container is added before base.Initialize, which receives 0 rather than a layout
            // id.
            PackageImageCategoriesContainerView view = new PackageImageCategoriesContainerView(Context);
            AddView(view);
            base.Initialize(0);
            OkButton.Visibility = Android.Views.ViewStates.Gone;
            categoriesView = view.CategoriesView;
            categoriesView.ImagePicked += (bitmap, image) =>
            {
                // Listeners hear about the pick before the modal closes.
                ImagePicked?.Invoke(bitmap, image);

                // clicking an item causes the dialog tap to trigger and the dialog to dismiss, not good.
                if (!StayVisibleOnImagePicked)
                {
                    OkButton.PerformClick();
                }
            };
        }

        public PackageImageCategoriesViewModal(Context context) : base(context)
        {
        }

        public PackageImageCategoriesViewModal(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public PackageImageCategoriesViewModal(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        public event System.Action<Bitmap, PackageImage> ImagePicked;

        public string PackageId { get { return categoriesView.PackageId; } set { categoriesView.PackageId = value; } }

        public bool StayVisibleOnImagePicked { get { return categoriesView.StayVisibleOnImagePicked; } set { categoriesView.StayVisibleOnImagePicked = value; } }
    }
}
