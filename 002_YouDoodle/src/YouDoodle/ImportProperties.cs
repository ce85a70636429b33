/*
 * Options bag the caller fills before calling IntentController.ImportPhoto. Unset members keep
 * their defaults: Code is CodeSelectPhotoOther, solid colors are allowed and the editor is shown;
 * the rest are zero, false or null.
 */
using System;

using Android.App;
using Android.Content;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// What to import and what to do with the result, see IntentController.ImportPhoto
    /// </summary>
    public class ImportProperties
    {
        public Activity Activity { get; set; }
        /// <summary>
        /// Receives the result; the ImportResult also keeps a reference to these properties.
        /// </summary>
        public Action<ImportResult> ImportAction { get; set; }
        public int Code { get; set; } = IntentController.CodeSelectPhotoOther;
        public bool AllowSolidColor { get; set; } = true;
        public bool AllowSolidColorRGB { get; set; }
        public float AspectRatio { get; set; }
        public int SolidColorWidth { get; set; }
        public int SolidColorHeight { get; set; }
        public bool ShowEditor { get; set; } = true;
        public Intent Intent { get; set; }
    }
}
