using Android.Views;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Interface for color choosers
    /// </summary>
    public interface IColorChooser
    {
        /// <summary>
        /// Selected color
        /// </summary>
        SelectedColor Color { get; set; }

        /// <summary>
        /// Dismissed callback
        /// </summary>
        ModalDismissedDelegate Dismissed { get; set; }
    }
}
