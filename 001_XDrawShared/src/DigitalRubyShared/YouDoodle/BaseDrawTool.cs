namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Base class of the draw tools
    /// </summary>
    public abstract class BaseDrawTool
    {
        private SelectedColor color;
        private float width;

        protected BaseDrawTool()
        {
            SetupDefaults();
        }

        /// <summary>
        /// Set default values, called from the constructor before DrawManager is set. Derived classes call base first.
        /// </summary>
        protected virtual void SetupDefaults()
        {
            Color = new SelectedColor { Color = new Color(0, 0, 0, 255), ColorIndex = 3 };
            Width = 10.0f;
            Opacity = 1.0f;
            BlendMode = BlendMode.Normal;
        }

        protected virtual void OnWidthChanged(ref float width)
        {
        }

        protected virtual void OnColorChanged()
        {
        }

        public virtual void Tapped(float x, float y)
        {
            CurrentPoint = new PointF(x, y);
        }

        public virtual void TouchBegan(float x, float y)
        {
            CurrentPoint = new PointF(x, y);
        }

        public virtual void TouchMoved(float x, float y)
        {
            CurrentPoint = new PointF(x, y);
        }

        public virtual void TouchEnded(float x, float y)
        {
            CurrentPoint = new PointF(x, y);
        }

        /// <summary>
        /// Copy the tool's settings from Settings, derived classes set their properties then call base
        /// </summary>
        public virtual void UpdateFromSettings()
        {
        }

        /// <summary>
        /// Make this the tool that draws: push its color, width, blend mode, line draw mode and opacity to the painter
        /// </summary>
        public virtual void Activate()
        {
            IDrawCanvasPainter painter = DrawManager.Painter;
            painter.StrokeColor = painter.FillColor = Color;
            painter.StrokeWidth = Width;
            painter.BlendMode = BlendMode;
            painter.LineDrawMode = LineDrawMode;
            painter.Opacity = Opacity;
        }

        /// <summary>
        /// Release resources, the tool is no longer the current tool
        /// </summary>
        public virtual void Recycle()
        {
        }

        public DrawManager DrawManager { get; set; }

        public DrawTool DrawToolType { get; protected set; }

        public SelectedColor Color
        {
            get { return color; }
            set
            {
                if (color != value)
                {
                    SelectedColor oldColor = color;
                    color = value;
                    OnColorChanged();
                    ColorChanged?.Invoke(this, oldColor, value);
                }
            }
        }

        public float Width
        {
            get { return width; }
            set
            {
                if (width != value)
                {
                    width = value;
                    OnWidthChanged(ref width);
                }
            }
        }

        public float Opacity { get; set; }

        public BlendMode BlendMode { get; set; }

        public LineDrawMode LineDrawMode { get; set; }

        public bool LongPressing { get; set; }

        public PointF CurrentPoint { get; private set; }

        public event DrawToolColorChangedDelegate ColorChanged;
    }
}
