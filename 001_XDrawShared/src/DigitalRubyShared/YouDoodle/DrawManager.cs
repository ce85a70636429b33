/*
 * Routes gesture recognizer events to whichever draw tool is active, and keeps one instance of
 * each tool type in a list. Pan and long-press updates become TouchBegan, TouchMoved and
 * TouchEnded calls on the tool, and a finished tap becomes Tapped. Canvas, undo and redo requests
 * go to the UndoManager created in the constructor. The Canvas setter moves the RectChanged
 * subscription from the old canvas to the new one, so rectangle changes on the current canvas
 * reach the undo manager. UpdateFromSettings picks the active tool from
 * Settings.Instance.CurrentTool.
 */
using System.Collections.Generic;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Supports various drawing tools
    /// </summary>
    public class DrawManager
    {
        public IDrawManagerUI UI { get; private set; }
        /// <summary>
        /// Starts as the first registered tool. The gesture handlers call it without a null check,
        /// so it has to hold a tool while gestures fire.
        /// </summary>
        public BaseDrawTool DrawTool { get; set; }

        public TapGestureRecognizer TapGesture { get; private set; }
        public PanGestureRecognizer PanGesture { get; private set; }
        public LongPressGestureRecognizer LongPressGesture { get; private set; }

        private IDrawCanvas currentDrawCanvas;
        /// <summary>
        /// Holds one instance per registration. GetTool and ReplaceTool search it in order by
        /// DrawToolType, so if two tools share a type the first one wins.
        /// </summary>
        private readonly List<BaseDrawTool> drawTools = new List<BaseDrawTool>();
        private UndoManager undoManager;

        /// <summary>
        /// Returns the first touch in enumeration order, or the default GestureTouch when the
        /// collection is empty.
        /// </summary>
        private GestureTouch FirstTouch(ICollection<GestureTouch> touches)
        {
            foreach (GestureTouch t in touches)
            {
                return t;
            }
            return default(GestureTouch);
        }

        private void HandleTap(GestureRecognizer gesture, ICollection<GestureTouch> touches)
        {
            // A tap acts only once the recognizer reports Ended, so taps that are still in
            // progress or that fail never reach the tool.
            if (gesture.State != GestureRecognizerState.Ended)
            {
                return;
            }

            GestureTouch touch = FirstTouch(touches);
            DrawTool.Tapped(touch.X, touch.Y);
        }

        private void HandlePan(GestureRecognizer gesture, ICollection<GestureTouch> touches)
        {
            GestureTouch touch = FirstTouch(touches);

            // Only Executing, Ended and Began are handled. Any other state sends nothing, so a
            // stroke that never reaches Ended gets no TouchEnded.
            if (gesture.State == GestureRecognizerState.Executing)
            {
                DrawTool.TouchMoved(touch.X, touch.Y);
            }
            else if (gesture.State == GestureRecognizerState.Ended)
            {
                DrawTool.TouchEnded(touch.X, touch.Y);
            }
            else if(gesture.State == GestureRecognizerState.Began)
            {
                // first send a touch began for where the gesture actually started because the detection of the pan is slower
                DrawTool.TouchBegan(gesture.StartFocusX, gesture.StartFocusY);
                DrawTool.TouchMoved(touch.X, touch.Y);
            }
        }

        // touch will be cancelled pretty quickly by the pan gesture if the user drags
        private void HandleLongTap(GestureRecognizer gesture, ICollection<GestureTouch> touches)
        {
            // The flag is set before the shared pan handling runs, so the tool already sees
            // LongPressing during TouchBegan. It is cleared only after TouchEnded has been
            // delivered.
            if (gesture.State == GestureRecognizerState.Began)
            {
                DrawTool.LongPressing = true;
            }

            HandlePan(gesture, touches);

            if (gesture.State == GestureRecognizerState.Ended)
            {
                DrawTool.LongPressing = false;
            }
        }

        private void CanvasRectChanged(IDrawCanvas canvas, float x, float y, float w, float h)
        {
            // Forwards the changed rectangle of the current canvas to the undo manager.
            undoManager.CanvasRectChanged(canvas, x, y, w, h);
        }

        /// <summary>
        /// Unsubscribes from the current canvas so that its RectChanged event stops referring to
        /// this manager.
        /// </summary>
        ~DrawManager()
        {
            if (currentDrawCanvas != null)
            {
                currentDrawCanvas.RectChanged -= CanvasRectChanged;
            }
        }

        public void Cleanup()
        {
            undoManager.Cleanup();
        }

        /// <summary>
        /// The tools are registered in a fixed order and index 0 becomes the default DrawTool. The
        /// undo manager is created last and gets this manager.
        /// </summary>
        public DrawManager(IDrawManagerUI ui)
        {
            this.UI = ui;
            drawTools.Add(new BrushDrawTool { DrawManager = this });
            drawTools.Add(new EraserDrawTool { DrawManager = this });
            drawTools.Add(new EyeDropperDrawTool { DrawManager = this });
            drawTools.Add(new FloodFillDrawTool { DrawManager = this });
            drawTools.Add(new ScissorsDrawTool { DrawManager = this });
            drawTools.Add(new AirBrushDrawTool { DrawManager = this });
            drawTools.Add(new ShapeBrushDrawTool { DrawManager = this });
            drawTools.Add(new SmudgeDrawTool { DrawManager = this });
            drawTools.Add(new BlurDrawTool { DrawManager = this });
            drawTools.Add(new CalligraphyPenDrawTool { DrawManager = this });
            drawTools.Add(new RecolorDrawTool { DrawManager = this });
            drawTools.Add(new CloneStampDrawTool { DrawManager = this });
            drawTools.Add(new SprayPaintDrawTool { DrawManager = this });
            drawTools.Add(new ChalkDrawTool { DrawManager = this });
            DrawTool = drawTools[0];

            TapGesture = new TapGestureRecognizer();
            TapGesture.Updated += HandleTap;

            PanGesture = new PanGestureRecognizer();
            PanGesture.ThresholdUnits = 0.25f;
            PanGesture.Updated += HandlePan;

            LongPressGesture = new LongPressGestureRecognizer();
            LongPressGesture.Updated += HandleLongTap;

            undoManager = new UndoManager(this);
        }

        public event DrawManagerCanvasChangedDelegate CanvasChanged;

        public void Save()
        {
            undoManager.Save();
        }

        /// <summary>
        /// Reset/flush all undo/redo canvases and clear all objects/data in undo/redo manager without deleting the files on disk (so we can load them later)
        /// </summary>
        /// <param name="resetUndoState">True to reset undo state, false to keep</param>
        public void Reset(bool resetUndoState)
        {
            undoManager.Reset(resetUndoState);
        }

        public void Reset(IDrawCanvas canvas)
        {
            undoManager.ResetCanvas(canvas);
        }

        public void Remove(IDrawCanvas canvas)
        {
            undoManager.DeleteCanvas(canvas);
        }

        public void UpdateFromSettings()
        {
            // recycle the old draw tool so it releases resources
            if (DrawTool != null && DrawTool.DrawToolType != Settings.Instance.CurrentTool)
            {
                DrawTool.Recycle();
            }
            // Recycle runs only when the selected type differs, so picking the same tool again
            // keeps its resources. If no registered tool has the selected type, GetTool returns
            // null and the call on the next line throws.
            DrawTool = GetTool<BaseDrawTool>(Settings.Instance.CurrentTool);
            DrawTool.UpdateFromSettings();
            DrawTool.Activate();
        }

        public void Cut()
        {
            // Cut, Copy and CopyAndSave differ only in the two flags passed to PathCopy. Cut sets
            // the first flag, and CopyAndSave sets the second.
            Canvas.PathCopy(true, false);
        }

        public void Copy()
        {
            Canvas.PathCopy(false, false);
        }

        public void CopyAndSave()
        {
            Canvas.PathCopy(false, true);
        }

        public T GetTool<T>(DrawTool type) where T : BaseDrawTool
        {
            foreach (BaseDrawTool t in drawTools)
            {
                if (t.DrawToolType == type)
                {
                    // The "as" cast gives null when the matching tool is not a T, so the caller
                    // gets null either way.
                    return t as T;
                }
            }
            return null;
        }

        /// <summary>
        /// Swaps in the new tool at the same list position and binds it to this manager. If no tool
        /// matches, it returns false and the list is unchanged. DrawTool keeps pointing at the old
        /// instance until UpdateFromSettings selects the tool again.
        /// </summary>
        public bool ReplaceTool(DrawTool type, BaseDrawTool newTool)
        {
            for (int i = 0; i < drawTools.Count; i++)
            {
                if (drawTools[i].DrawToolType == type)
                {
                    newTool.DrawManager = this;
                    drawTools[i] = newTool;
                    return true;
                }
            }
            return false;
        }

        public IDrawCanvas Canvas
        {
            get { return currentDrawCanvas; }
            set
            {
                IDrawCanvas oldCanvas;
                // Assigning the canvas that is already current does nothing and raises no event.
                // Otherwise the handler moves to the new canvas, the new canvas gets the current
                // Painter, and CanvasChanged receives both the old and the new canvas, either of
                // which may be null.
                if (value != currentDrawCanvas)
                {
                    oldCanvas = currentDrawCanvas;
                    if (oldCanvas != null)
                    {
                        oldCanvas.RectChanged -= CanvasRectChanged;
                    }
                    currentDrawCanvas = value;
                    if (currentDrawCanvas != null)
                    {
                        currentDrawCanvas.Painter = this.Painter;
                        currentDrawCanvas.RectChanged += CanvasRectChanged;
                    }

                    // notify of canvas change
                    if (CanvasChanged != null)
                    {
                        CanvasChanged(this, oldCanvas, currentDrawCanvas);
                    }
                }
            }
        }

        /// <summary>
        /// The painter is copied into a canvas only when Canvas is assigned, so changing it later
        /// does not update the current canvas.
        /// </summary>
        public IDrawCanvasPainter Painter { get; set; }

        /// <summary>
        /// Undo and redo state lives entirely in the undo manager.
        /// </summary>
        public bool PerformUndo() { return undoManager.PerformUndo(); }
        public bool PerformRedo() { return undoManager.PerformRedo(); }
        public bool CanUndo { get { return undoManager.CanUndo; } }
        public bool CanRedo { get { return undoManager.CanRedo; } }
    }
}
