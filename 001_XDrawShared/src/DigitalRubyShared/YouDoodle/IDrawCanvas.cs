using System;
using System.Collections.Generic;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Drawing canvas
    /// </summary>
    public interface IDrawCanvas
    {
        /// <summary>
        /// Invalidate the whole canvas
        /// </summary>
        void Invalidate();

        /// <summary>
        /// Invalidate a rectangle of the canvas
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="w">Width</param>
        /// <param name="h">Height</param>
        void Invalidate(int x, int y, int w, int h);

        /// <summary>
        /// Flush pending drawing
        /// </summary>
        void Flush();

        /// <summary>
        /// Draw views
        /// </summary>
        /// <param name="views">Views</param>
        /// <param name="scrollView">Scroll view</param>
        void DrawViews(IEnumerable<object> views, object scrollView);

        /// <summary>
        /// Draw another canvas
        /// </summary>
        /// <param name="canvas">Canvas to draw</param>
        /// <param name="sourceRect">Source rectangle</param>
        /// <param name="destRect">Destination rectangle</param>
        void DrawCanvas(IDrawCanvas canvas, RectangleF sourceRect, RectangleF destRect);

        /// <summary>
        /// Draw another canvas through a mask
        /// </summary>
        /// <param name="canvas">Canvas to draw</param>
        /// <param name="mask">Mask</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        void DrawCanvas(IDrawCanvas canvas, IAlphaMask mask, float x, float y);

        /// <summary>
        /// Draw a mask
        /// </summary>
        /// <param name="mask">Mask</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="clipRect">Clip rectangle or null for none</param>
        void DrawMask(IAlphaMask mask, float x, float y, Rectangle? clipRect);

        /// <summary>
        /// Draw a mask
        /// </summary>
        /// <param name="mask">Mask</param>
        /// <param name="destRect">Destination rectangle</param>
        void DrawMask(IAlphaMask mask, RectangleF destRect);

        /// <summary>
        /// Add a circle
        /// </summary>
        /// <param name="centerX">Center x</param>
        /// <param name="centerY">Center y</param>
        /// <param name="radius">Radius</param>
        /// <param name="mode">Line draw mode</param>
        /// <param name="flush">Whether to flush</param>
        void AddCircle(float centerX, float centerY, float radius, LineDrawMode mode, bool flush);

        /// <summary>
        /// Add circles
        /// </summary>
        /// <param name="circles">Circles</param>
        /// <param name="mode">Line draw mode</param>
        /// <param name="flush">Whether to flush</param>
        void AddCircles(ICollection<CircleF> circles, LineDrawMode mode, bool flush);

        /// <summary>
        /// Start a path
        /// </summary>
        void StartPath();

        /// <summary>
        /// Add a straight line to the path
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        void AddStraightLine(float x, float y);

        /// <summary>
        /// Add a quad curve to the path
        /// </summary>
        /// <param name="cx">Control point x</param>
        /// <param name="cy">Control point y</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        void AddQuadCurve(float cx, float cy, float x, float y);

        /// <summary>
        /// Add a curve to the path
        /// </summary>
        /// <param name="cp1x">Control point 1 x</param>
        /// <param name="cp1y">Control point 1 y</param>
        /// <param name="cp2x">Control point 2 x</param>
        /// <param name="cp2y">Control point 2 y</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        void AddCurve(float cp1x, float cp1y, float cp2x, float cp2y, float x, float y);

        /// <summary>
        /// Move the path to a point
        /// </summary>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        void MoveTo(float x, float y);

        /// <summary>
        /// Reset the path
        /// </summary>
        void ResetPath();

        /// <summary>
        /// End the path
        /// </summary>
        void EndPath();

        /// <summary>
        /// Copy the path
        /// </summary>
        /// <param name="cut">Whether to cut</param>
        /// <param name="save">Whether to save</param>
        void PathCopy(bool cut, bool save);

        /// <summary>
        /// Lock bytes for the canvas. Always call UnlockBytes after you are done.
        /// </summary>
        /// <returns>Pointer to pixel data</returns>
        IntPtr LockBytes();

        /// <summary>
        /// Unlock the canvas after done with the pointer
        /// </summary>
        void UnlockBytes();

        /// <summary>
        /// Painter
        /// </summary>
        IDrawCanvasPainter Painter { get; set; }

        /// <summary>
        /// Width
        /// </summary>
        int Width { get; }

        /// <summary>
        /// Height
        /// </summary>
        int Height { get; }

        /// <summary>
        /// Unique id
        /// </summary>
        string UniqueId { get; }

        /// <summary>
        /// Fires when a rectangle of the canvas changes
        /// </summary>
        event CanvasRectInvalidatedDelegate RectChanged;

        /// <summary>
        /// Whether the path is buffered
        /// </summary>
        bool PathIsBuffered { get; set; }
    }
}
