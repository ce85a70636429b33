using System;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// User interface services for the draw manager
    /// </summary>
    public interface IDrawManagerUI
    {
        /// <summary>
        /// Show a toast
        /// </summary>
        /// <param name="text">Text</param>
        /// <param name="position">Position</param>
        /// <param name="duration">Duration</param>
        void ShowToast(UIText text, ToastPosition position, ToastDuration duration);

        /// <summary>
        /// Show an alert
        /// </summary>
        /// <param name="title">Title</param>
        /// <param name="text">Text</param>
        void ShowAlert(UIText title, UIText text);

        /// <summary>
        /// Show a circle
        /// </summary>
        /// <param name="circle">Existing circle or null</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="radius">Radius</param>
        /// <param name="strokeWidth">Stroke width</param>
        /// <param name="outerColor">Outer color</param>
        /// <param name="innerColor">Inner color</param>
        /// <returns>Circle</returns>
        object ShowCircle(object circle, float x, float y, float radius, float strokeWidth, Color outerColor, Color innerColor);

        /// <summary>
        /// Show a menu
        /// </summary>
        /// <param name="action">Action receiving the chosen option</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="options">Options</param>
        void ShowMenu(Action<int> action, float x, float y, params UIText[] options);

        /// <summary>
        /// Hide a circle
        /// </summary>
        /// <param name="circle">Circle</param>
        void HideCircle(object circle);

        /// <summary>
        /// Show the preview
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        void ShowPreview(float x, float y);

        /// <summary>
        /// Hide the preview
        /// </summary>
        void HidePreview();

        /// <summary>
        /// Paste
        /// </summary>
        void Paste();

        /// <summary>
        /// Get the color at a point
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="c">Receives the color</param>
        /// <returns>True if a color was found, false if not</returns>
        bool GetColorAtPoint(int x, int y, out Color c);
    }
}
