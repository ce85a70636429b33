namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Painter settings for a draw canvas
    /// </summary>
    public interface IDrawCanvasPainter
    {
        /// <summary>
        /// Stroke color
        /// </summary>
        SelectedColor StrokeColor { get; set; }

        /// <summary>
        /// Stroke width
        /// </summary>
        float StrokeWidth { get; set; }

        /// <summary>
        /// Fill color
        /// </summary>
        SelectedColor FillColor { get; set; }

        /// <summary>
        /// Line join
        /// </summary>
        LineJoin LineJoin { get; set; }

        /// <summary>
        /// Miter limit
        /// </summary>
        float MiterLimit { get; set; }

        /// <summary>
        /// Anti alias
        /// </summary>
        bool AntiAlias { get; set; }

        /// <summary>
        /// Blend mode
        /// </summary>
        BlendMode BlendMode { get; set; }

        /// <summary>
        /// Line draw mode
        /// </summary>
        LineDrawMode LineDrawMode { get; set; }

        /// <summary>
        /// Opacity
        /// </summary>
        float Opacity { get; set; }
    }
}
