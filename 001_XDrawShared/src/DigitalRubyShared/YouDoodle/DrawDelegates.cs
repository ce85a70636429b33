namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Called when a rectangle of a canvas has changed
    /// </summary>
    /// <param name="canvas">Canvas</param>
    /// <param name="x">X</param>
    /// <param name="y">Y</param>
    /// <param name="w">Width</param>
    /// <param name="h">Height</param>
    public delegate void CanvasRectInvalidatedDelegate(IDrawCanvas canvas, float x, float y, float w, float h);

    /// <summary>
    /// Called when the canvas of a draw manager changes
    /// </summary>
    /// <param name="drawManager">Draw manager</param>
    /// <param name="oldCanvas">Old canvas</param>
    /// <param name="newCanvas">New canvas</param>
    public delegate void DrawManagerCanvasChangedDelegate(DrawManager drawManager, IDrawCanvas oldCanvas, IDrawCanvas newCanvas);

    /// <summary>
    /// Called when the color of a draw tool changes
    /// </summary>
    /// <param name="DrawTool">Draw tool</param>
    /// <param name="oldColor">Old color</param>
    /// <param name="newColor">New color</param>
    public delegate void DrawToolColorChangedDelegate(BaseDrawTool DrawTool, SelectedColor oldColor, SelectedColor newColor);
}
