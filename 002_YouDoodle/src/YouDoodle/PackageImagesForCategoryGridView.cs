/*
 * Shows the thumbnails of one category of package images in an auto-fitting grid. Setting Category
 * looks up its index in List.Categories and installs a new adapter. The adapter holds a back
 * reference to the grid and reads each cell's count and thumbnail URL through that index. A tapped
 * cell downloads the full image and raises ImagePicked with the bitmap and its list entry. List
 * must be set before Category, because the setter reads List.Categories.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class PackageImagesForCategoryGridView : GridView
    {
        private class PackageImageGridViewAdapter : BaseAdapter
        {
            /// <summary>
            /// Cell edge length: 70 points converted to pixels. It is shared by cell layout and
            /// column width.
            /// </summary>
            internal static readonly int size = (int)UIUtility.PointsToPixels(70.0f);

            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return 0;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Recycled cells are reused. Setting Url on a reused thumbnail replaces its image.
                ThumbnailImageView view = convertView as ThumbnailImageView;
                if (view == null)
                {
                    view = new ThumbnailImageView(parent.Context);
                    view.LayoutParameters = new LayoutParams(size, size);
                }
                view.Url = GridView.List.Images[GridView.categoryIndex][position].ThumbnailUrl;
                return view;
            }

            public override int Count
            {
                get
                {
                    return GridView.List.Images[GridView.categoryIndex].Count;
                }
            }

            public PackageImagesForCategoryGridView GridView { get; set; }
        }

        private string category;
        private int categoryIndex;

        public event Action<Bitmap, PackageImage> ImagePicked;

        private void Initialize()
        {
            // -1 is GridView's auto-fit value, so the column count follows from the column width.
            NumColumns = -1;
            int spacing = (int)UIUtility.PointsToPixels(5.0f);
            // Each column holds one cell plus spacing on both sides. For example, with 5-point
            // spacing the column is 70 + 5 + 5 = 80 points.
            SetColumnWidth(PackageImageGridViewAdapter.size + spacing + spacing);
            SetHorizontalSpacing(spacing);
            SetVerticalSpacing(HorizontalSpacing);
            StretchMode = StretchMode.StretchSpacingUniform;
            ItemClick += (sender, e) =>
            {
                DownloadImage(e.Position);
            };
        }

        private void DownloadImage(int index)
        {
            // Uses the category index cached by the Category setter, so it matches what the
            // adapter displayed.
            UIUtility.DownloadPackageImage(List.Images[categoryIndex][index], (bitmap, image) =>
            {
                ImagePicked?.Invoke(bitmap, image);
            });
        }

        private void ReloadData()
        {
            Adapter = new PackageImageGridViewAdapter() { GridView = this };
        }

        public PackageImagesForCategoryGridView(Context context) : base(context)
        {
            Initialize();
        }

        public PackageImagesForCategoryGridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PackageImagesForCategoryGridView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public PackageImageList List { get; set; }

        public string Category
        {
            get { return category; }
            set
            {
                // Assigning the same category again does not rebuild the adapter.
                if (value != category)
                {
                    category = value;
                    categoryIndex = List.Categories.IndexOf(category);
                    ReloadData();
                }
            }
        }
    }
}
