/*
 * Inflates the package-categories layout into this relative layout and registers itself as the
 * list's Container. As a result, grid modals opened from a category are added here as children
 * instead of being pushed. It fills its parent through AbsListView layout parameters.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    public class PackageImageCategoriesContainerView : RelativeLayout
    {
        private void Initialize()
        {
            Inflate(Context, Resource.Layout.PackageImageCategoriesContainerView, this);
            CategoriesView = this.FindViewByIdRecursive<PackageImageCategoriesView>(Resource.Id.PackageImageCategoriesView);
            // Without this, PackageImageCategoriesView would push each grid modal through
            // UIUtility instead of adding it here.
            CategoriesView.Container = this;
            this.LayoutParameters = new AbsListView.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
        }

        public PackageImageCategoriesView CategoriesView { get; private set; }

        public PackageImageCategoriesContainerView(Context context) : base(context)
        {
            Initialize();
        }

        public PackageImageCategoriesContainerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PackageImageCategoriesContainerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
    }
}
