namespace DigitalRubyShared
{
    public enum LineDrawMode
    {
        Stroke,
        Fill,
        FillAndStroke
    }

    public enum LineJoin
    {
        Round,
        Miter,
        Bevel
    }

    public enum LineCap
    {
        Round,
        Butt,
        Square
    }

    /// <summary>
    /// Blend modes, None, Normal and Paint draw source over destination, Copy and Source replace the destination
    /// </summary>
    public enum BlendMode
    {
        None,
        Normal,
        Paint = Normal,
        Clear,
        Color,
        Copy,
        Source = Copy,
        SourceAtop,
        SourceIn,
        Destination,
        Multiply,
        Xor
    }

    /// <summary>
    /// Draw tools, saved as int. The first 14 are the tools DrawManager creates, aliases reach the same tool.
    /// </summary>
    public enum DrawTool
    {
        Brush,
        Eraser,
        EyeDropper,
        FloodFill,
        Scissors,
        AirBrush,
        ShapeBrush,
        Smudge,
        Blur,
        CalligraphyPen,
        Recolor,
        CloneStamp,
        SprayPaint,
        Chalk,
        DrawCircle,
        DrawRuler,
        DrawTriangle,
        DrawLine,
        DrawRectangle,
        DrawText,
        ImageSelection,
        PencilBrush = Brush,
        DrawBrush = Brush,
        Eyedropper = EyeDropper,
        ColorFill = FloodFill,
        DrawShapeBrush = ShapeBrush,
        DrawBrushSmudge = Smudge,
        DrawBrushBlend = Blur
    }

    public enum FileAccess
    {
        ReadOnly,
        WriteOnly,
        ReadAndWrite
    }
}
