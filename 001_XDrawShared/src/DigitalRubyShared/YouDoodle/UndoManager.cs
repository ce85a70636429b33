using System;
using System.Collections.Generic;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Undo manager, manages one or more undo managers for each canvas
    /// </summary>
    public class UndoManager
    {
        /// <summary>
        /// The draw manager
        /// </summary>
        public DrawManager DrawManager { get; private set; }
        
        /// <summary>
        /// The path for undo files
        /// </summary>
        public string UndoPath { get; private set; }

        /// <summary>
        /// Determines if an undo is possible on the current canvas
        /// </summary>
        public bool CanUndo { get { return (current?.CanUndo ?? false); } }

        /// <summary>
        /// Determines if a redo is possible on the current canvas
        /// </summary>
        public bool CanRedo { get { return (current?.CanRedo ?? false); } }

        /// <summary>
        /// One CanvasUndoManager per canvas, keyed by UniqueId. Entries outlive canvas switches, so
        /// switching back to a canvas finds its history again.
        /// </summary>
        private readonly Dictionary<string, CanvasUndoManager> canvases = new Dictionary<string, CanvasUndoManager>();
        private CanvasUndoManager current;

        private void DrawManagerCanvasChanged(DrawManager drawManager, IDrawCanvas oldCanvas, IDrawCanvas newCanvas)
        {
            // A null new canvas leaves the previous canvas current, so undo and redo still act on
            // it.
            if (newCanvas != null)
            {
                CanvasUndoManager m;
                if (!canvases.TryGetValue(newCanvas.UniqueId, out m))
                {
                    m = new CanvasUndoManager(UndoPath, newCanvas);
                    // A manager made here is reset with false, the same argument Reset below
                    // documents for continuing with existing canvases.
                    m.Reset(false);
                    canvases[newCanvas.UniqueId] = m;
                }
                current = m;
            }
        }

        /// <summary>
        /// Create an undo manager
        /// </summary>
        /// <param name="drawManager">Draw manager</param>
        public UndoManager(DrawManager drawManager)
        {
            DrawManager = drawManager;
            // The undo files of all canvases share this one folder under the documents path.
            // Cleanup empties it as a whole.
            this.UndoPath = FileUtility.Combine(FileUtility.DocumentsPath, "UndoState");
            DrawManager.CanvasChanged += DrawManagerCanvasChanged;
        }

        /// <summary>
        /// Save state
        /// </summary>
        public void Save()
        {
            foreach (CanvasUndoManager m in canvases.Values)
            {
                m.Save();
            }
        }

        /// <summary>
        /// Clean up data for last save state
        /// </summary>
        public void Cleanup()
        {
            // Deleting and then recreating leaves an empty folder that later saves can still write
            // into.
            FileUtility.DeleteFolder(UndoPath);
            FileUtility.CreateFolder(UndoPath);
        }

        /// <summary>
        /// Reset state, zero out old undo states
        /// </summary>
        /// <param name="resetUndoState">True to reset the undo state of all canvases, false otherwise. This should be true for a new save file,
        /// false if you are going to continue to use the undo manager with the current canvases.</param>
        public void Reset(bool resetUndoState)
        {
            // Per-canvas undo state is zeroed only on request. The managers themselves are dropped
            // either way.
            if (resetUndoState)
            {
                foreach (CanvasUndoManager m in canvases.Values)
                {
                    m.Reset(true);
                }
            }
            canvases.Clear();
            current = null;
            // Registers the draw manager's current canvas again, so current is not left null while
            // a canvas is set.
            DrawManagerCanvasChanged(DrawManager, null, DrawManager.Canvas);
        }

        /// <summary>
        /// Notify the undo manager that a rect on the canvas changed
        /// </summary>
        /// <param name="canvas">Canvas that changed</param>
        /// <param name="x">X</param>
        /// <param name="y">Y</param>
        /// <param name="w">Width</param>
        /// <param name="h">Height</param>
        public void CanvasRectChanged(IDrawCanvas canvas, float x, float y, float w, float h)
        {
            CanvasUndoManager m;
            // Throws for a canvas that never became current through CanvasChanged, or that was
            // removed by DeleteCanvas or Reset.
            if (!canvases.TryGetValue(canvas.UniqueId, out m))
            {
                throw new Exception("Could not find undo manager for canvas with id " + canvas.UniqueId);
            }
            m.CanvasRectChanged(x, y, w, h);
        }

        /// <summary>
        /// Reset a canvas's undo state (zero out undos).
        /// </summary>
        /// <param name="canvas">Canvas to reset state</param>
        public void ResetCanvas(IDrawCanvas canvas)
        {
            CanvasUndoManager m;
            if (canvases.TryGetValue(canvas.UniqueId, out m))
            {
                m.Reset(true);
            }
        }

        /// <summary>
        /// Delete a canvas from the undo manager
        /// </summary>
        /// <param name="canvas">Canvas to delete</param>
        public void DeleteCanvas(IDrawCanvas canvas)
        {
            CanvasUndoManager m;
            if (canvases.TryGetValue(canvas.UniqueId, out m))
            {
                // The manager deletes its stored state before its entry is dropped. A later switch
                // to the same UniqueId gets a fresh manager.
                m.Delete();
                canvases.Remove(canvas.UniqueId);
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~UndoManager()
        {
            DrawManager.CanvasChanged -= DrawManagerCanvasChanged;
        }

        /// <summary>
        /// Perform an undo operation on the current canvas
        /// </summary>
        public bool PerformUndo()
        {
            // With no current canvas, undo and redo do nothing and return false.
            return (current?.PerformUndo() ?? false);
        }

        /// <summary>
        /// Perform an redo operation on the current canvas
        /// </summary>
        public bool PerformRedo()
        {
            return (current?.PerformRedo() ?? false);
        }
    }
}
