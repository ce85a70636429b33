/*
 * Lasso selection. A touch drags a buffered path of straight segments on the canvas. Lifting the
 * finger shows a menu whose choice cuts, copies, pastes, or copies and saves. The path is then
 * dropped.
 */
namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Lasso: draws a buffered path that the menu then cuts, copies or saves (IDrawCanvas.PathCopy)
    /// </summary>
    public class ScissorsDrawTool : BaseDrawTool
    {
        private void MenuOptionChosen(int option)
        {
            switch (option)
            {
                // Option numbers follow the order of the labels passed to ShowMenu in TouchEnded.
                // Any other value does nothing, but still clears the path.
                case 0: DrawManager.Cut(); break;
                case 1: DrawManager.Copy(); break;
                case 2: DrawManager.UI.Paste(); break;
                case 3: DrawManager.CopyAndSave(); break;
            }
            Recycle();
        }

        protected override void SetupDefaults()
        {
            base.SetupDefaults();
            DrawToolType = DrawTool.Scissors;
            // A thin line marks the lasso.
            Width = 2.0f;
        }

        public override void TouchBegan(float x, float y)
        {
            base.TouchBegan(x, y);
            // Buffering is switched on before the path starts; Recycle switches it off again.
            DrawManager.Canvas.PathIsBuffered = true;
            DrawManager.Canvas.StartPath();
            DrawManager.Canvas.MoveTo(x, y);
        }

        public override void TouchMoved(float x, float y)
        {
            base.TouchMoved(x, y);
            DrawManager.Canvas.AddStraightLine(x, y);
        }

        public override void TouchEnded(float x, float y)
        {
            base.TouchEnded(x, y);
            DrawManager.Canvas.AddStraightLine(x, y);
            DrawManager.UI.ShowMenu(MenuOptionChosen, x, y, UIText.Cut, UIText.Copy, UIText.Paste, UIText.Save);
        }

        /// <summary>
        /// Drop the lasso path
        /// </summary>
        public override void Recycle()
        {
            base.Recycle();
            DrawManager.Canvas.ResetPath();
            DrawManager.Canvas.PathIsBuffered = false;
        }
    }
}
