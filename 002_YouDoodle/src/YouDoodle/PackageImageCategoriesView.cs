/*
 * Lists the image categories of one package. Setting PackageId to a new value downloads the
 * package's image list under a progress dialog. Back on the UI thread, it installs an adapter
 * whose rows show each category name with the thumbnail of that category's first image. Tapping a
 * row opens a grid modal for the category, either pushed or added to Container, and relays the
 * modal's picks through ImagePicked. The modal's Dismissed undoes whichever of these was used.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class PackageImageCategoriesView : ListView
    {
        private class PackageImageCategoryAdapter : BaseAdapter
        {
            private PackageImageList list;

            public PackageImageCategoryAdapter(PackageImageList list)
            {
                this.list = list;
            }

            /// <summary>
            /// Items and ids are unused; row clicks are resolved by position against the shared
            /// list.
            /// </summary>
            public override Java.Lang.Object GetItem(int position)
            {
                return null;
            }

            public override long GetItemId(int position)
            {
                return 0L;
            }

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                PackageImageCategoryView view = convertView as PackageImageCategoryView;
                if (view == null)
                {
                    view = new PackageImageCategoryView(parent.Context);
                }
                // Rows are reused through convertView. The thumbnail is the first image at the
                // same index, so Categories and Images must line up by position.
                view.Category = list.Categories[position];
                view.Url = list.Images[position][0].ThumbnailUrl;
                return view;
            }

            public override int Count
            {
                get { return list.Categories.Count; }
            }
        }

        private string packageId;
        private PackageImageList list;

        private void RequestImageInfo()
        {
            ProgressDialog progress = ProgressDialog.Show(Context, Resources.GetString(Resource.String.LoadingPackagesTitle), string.Empty);
            YouDoodleApi.DownloadPackageImagesList(packageId, (PackageImageList list) =>
            {
                // Posts the result to the UI thread with no delay before closing the dialog and
                // setting the adapter. A null list clears the stored list but keeps any earlier
                // adapter.
                UIUtility.RunOnUIThreadWithDelay(0, () =>
                {
                    progress.Dismiss();
                    this.list = list;
                    if (list != null)
                    {
                        Adapter = new PackageImageCategoryAdapter(list);
                    }
                });
            });
        }

        private void Initialize()
        {
            ChoiceMode = ChoiceMode.Single;
            ItemClick += (sender, e) =>
            {
                PackageImageGridViewModal modal = new PackageImageGridViewModal(Context);
                modal.List = list;
                // The modal gets the whole list plus the tapped category name, which also becomes
                // its title.
                modal.Category = list.Categories[e.Position];
                modal.Title = modal.Category;
                modal.StayVisibleOnImagePicked = StayVisibleOnImagePicked;
                modal.ImagePicked += (bitmap, image) =>
                {
                    ImagePicked?.Invoke(bitmap, image);
                };
                if (Container == null)
                {
                    UIUtility.PushView(modal);
                }
                else
                {
                    // Inside a container, the modal is added as a child with padding disabled.
                    modal.DisablePadding = true;
                    Container.AddView(modal);
                }
                // Set after showing; Container is checked again at dismiss time to choose between
                // pop and remove.
                modal.Dismissed = (v, cancel) =>
                {
                    if (Container == null)
                    {
                        UIUtility.PopView(v);
                    }
                    else
                    {
                        Container.RemoveView(v);
                    }
                };
            };
        }

        public event System.Action<Bitmap, PackageImage> ImagePicked;


        public PackageImageCategoriesView(Context context) : base(context)
        {
            Initialize();
        }

        public PackageImageCategoriesView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PackageImageCategoriesView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        public string PackageId
        {
            get { return packageId; }
            set
            {
                // Only a changed id starts a download; assigning the same id again does nothing.
                if (value != packageId)
                {
                    packageId = value;
                    RequestImageInfo();
                }
            }
        }

        public ViewGroup Container { get; set; }

        public bool StayVisibleOnImagePicked { get; set; }
    }
}
