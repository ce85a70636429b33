/*
 * A list row for one category. It inflates its layout and exposes the thumbnail URL and the
 * category label text as pass-through properties, which the category adapter sets.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace com.digitalruby.youdoodle
{
    public class PackageImageCategoryView : RelativeLayout
    {
        private ThumbnailImageView imageView;
        private TextView categoryLabel;

        private void Initialize()
        {
            // Both lookups rely on ids in the inflated layout, so the properties below work only
            // after this runs.
            Inflate(Context, Resource.Layout.PackageImageCategoryView, this);
            imageView = this.FindViewByIdRecursive<ThumbnailImageView>(Resource.Id.PackageImageCategoryImageView);
            categoryLabel = this.FindViewByIdRecursive<TextView>(Resource.Id.PackageImageCategoryLabel);
        }

        public PackageImageCategoryView(Context context) : base(context)
        {
            Initialize();
        }

        public PackageImageCategoryView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PackageImageCategoryView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public string Url { get { return imageView.Url; } set { imageView.Url = value; } }
        public string Category { get { return categoryLabel.Text; } set { categoryLabel.Text = value; } }
    }
}
