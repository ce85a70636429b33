/*
 * Declares the insert controller variant whose navigation bar uses the insert-image layout
 * resource.
 */
using Android.Graphics;

namespace com.digitalruby.youdoodle
{
    public class InsertImageController : BaseInsertController
    {
        public override int NavigationBarLayoutId
        {
            get { return Resource.Layout.NavigationBarInsertImage; }
        }
    }
}
