/*
 * Inserts stamp images from one fixed package. The side panel lists the package's categories.
 * Picking an image turns its bitmap into an insertable view while the panel stays open for further
 * picks.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class StampController : SidePanelController
    {
        private PackageImageCategoriesViewModal categoriesView;

        protected override void CreateSidePanelView()
        {
            categoriesView = new PackageImageCategoriesViewModal(inputs.Activity);
            categoriesView.DisablePadding = true;
            categoriesView.PackageId = "com.digitalruby.youdoodle.stamppack";
            categoriesView.Title = inputs.Activity.Resources.GetString(Resource.String.stamp_title);
            categoriesView.StayVisibleOnImagePicked = true;
            categoriesView.ImagePicked += (b, i) =>
            {
                CreateViewFromImage(b);
            };
            // Added to the side panel, which SidePanelController.Finish empties.
            inputs.SidePanel.AddView(categoriesView);
        }
    }
}
