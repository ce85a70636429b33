using Newtonsoft.Json;
using System;
using System.IO;

namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// Settings for the app. Use save to path, load path, save file, and load file to import or export settings.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// This single shared instance is built when the type is first used, and its defaults are
        /// in place before any file is loaded over it.
        /// </summary>
        private static readonly Settings instance = new Settings();

        /// <summary>
        /// Properties not set here keep their language defaults. TextPreviousText is null,
        /// TextFontIndex is 0, and TextGlowWidth, the glow offsets, TextBorderWidth and
        /// TextBorderCornerRadius are 0.
        /// </summary>
        private void SetupDefaults()
        {
            SelectedColor defaultColor = new SelectedColor { Color = new Color(255, 0, 0, 255), ColorIndex = 4 };

            // Painting image sizes are kept between 16 and 2048 pixels by default.
            MinImageSize = 16;
            MaxImageSize = 2048;
            CurrentTool = DrawTool.Brush;
            BrushFillColor = defaultColor;
            BrushWidth = 10.0f;
            BrushOpacity = 1.0f;
            EraserWidth = 10.0f;
            FloodFillColor = defaultColor;
            FloodFillTolerance = 20.0f;
            FloodFillOpacity = 1.0f;
            CalligraphyPenFillColor = defaultColor;
            CalligraphyPenWidth = 1.0f;
            SmudgeWidth = 10.0f;
            SmudgeSoftness = 0.5f;
            BlurWidth = 5.0f;
            BlurIntensity = 10.0f;
            AirBrushColor = defaultColor;
            AirBrushWidth = 100.0f;
            AirBrushSoftness = 1.0f;
            AirBrushOpacity = 0.25f;
            ShapeBrushColor = defaultColor;
            ShapeBrushWidth = 30.0f;
            ShapeBrushOpacity = 0.5f;
            ShapeBrushSpacing = 0.05f;
            ShapeBrushMaskIndex = 1;
            ShapeBrushColor = defaultColor;
            RecolorColor = defaultColor;
            RecolorWidth = 10.0f;
            CloneStampWidth = 50.0f;
            CloneStampSoftness = 0.5f;
            CloneStampOpacity = 1.0f;
            SprayPaintColor = defaultColor;
            SprayPaintWidth = 50.0f;
            SprayPaintOpacity = 0.25f;
            SprayPaintDensity = 0.25f;
            ChalkColor = defaultColor;
            ChalkWidth = 50.0f;
            ChalkOpacity = 0.5f;
            ChalkDensity = 0.25f;
            TextFontSize = 20.0f;
            TextFillColor = defaultColor;
            TextOutlineColor = defaultColor;
            TextOutlineSize = 0.0f;
            TextTextOpacity = 1.0f;
            TextAlignment = TextAlignment.Center;
            TextGlowColor = defaultColor;
            // Background and border start from color index 1, and no explicit Color is given.
            TextBackgroundColor = new SelectedColor { ColorIndex = 1 };
            TextBorderColor = new SelectedColor { ColorIndex = 1 };
            TextBackgroundOpacity = 1.0f;
        }

        /// <summary>
        /// The constructor is public, so instances apart from Instance can exist, and each one
        /// starts from the same defaults.
        /// </summary>
        public Settings()
        {
            SetupDefaults();
        }

        /// <summary>
        /// Save to the path seen in the path property
        /// </summary>
        public void SaveToPath()
        {
            // Path is used as it stands, with no check for null or empty.
            SaveToFile(Path);
        }

        /// <summary>
        /// Save to a file
        /// </summary>
        /// <param name="fileName">The path of the output file</param>
        public void SaveToFile(string fileName)
        {
            // Every failure, including folder creation, is logged and swallowed, and the caller
            // gets no result to tell success from failure.
            try
            {
                // The target folder is created first so that creating the file does not fail on a
                // missing directory.
                FileUtility.CreateFolder(System.IO.Path.GetDirectoryName(fileName));
                using (Stream file = FileUtility.CreateFile(fileName))
                using (JsonTextWriter writer = new JsonTextWriter(new StreamWriter(file)))
                {
                    // The default serializer writes every public instance property, including
                    // Path, CurrentTool and the image size limits. The static Instance is not
                    // written.
                    JsonSerializer.CreateDefault().Serialize(writer, this);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error saving settings: {0}", ex);
            }
        }

        /// <summary>
        /// Load from the path seen in the path property
        /// </summary>
        public void LoadFromPath()
        {
            LoadFromFile(Path);
        }

        /// <summary>
        /// Load from a file
        /// </summary>
        /// <param name="fileName">The path of the input file</param>
        /// <returns>True if loaded, false if there was an error or the file doesn't exist</returns>
        public bool LoadFromFile(string fileName)
        {
            // A missing file returns false without logging, unlike a read error.
            if (!FileUtility.FileExists(fileName))
            {
                return false;
            }
            try
            {
                using (Stream file = FileUtility.OpenFile(fileName))
                using (JsonTextReader reader = new JsonTextReader(new StreamReader(file)))
                {
                    // Populate overlays the file onto this object, so properties absent from the
                    // file keep their current values. A failure partway through can leave the
                    // properties read before the error already changed.
                    JsonSerializer.CreateDefault().Populate(reader, this);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLine("Error loading settings: {0}", ex);
                // Load errors are logged and reported as false rather than thrown.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Set all colors to the specified color
        /// </summary>
        /// <param name="color">Color</param>
        public void SetAllColors(SelectedColor color)
        {
            // Only these six tool colors are set. The spray paint, chalk and text colors keep
            // their own values.
            BrushFillColor = FloodFillColor = AirBrushColor = ShapeBrushColor = CalligraphyPenFillColor = RecolorColor = color;
        }

        /// <summary>
        /// Used internally by the drawing engine
        /// </summary>
        public static Settings Instance { get { return instance; } }

        /// <summary>
        /// The path last exported or imported from
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Minimum painting image size
        /// </summary>
        public int MinImageSize { get; set; }

        /// <summary>
        /// Maximum painting image size
        /// </summary>
        public int MaxImageSize { get; set; }

        // Shared
        /// <summary>
        /// The current draw tool
        /// </summary>
        public DrawTool CurrentTool { get; set; }

        // Brush
        /// <summary>
        /// The fill color of the brush
        /// </summary>
        public SelectedColor BrushFillColor { get; set; }

        /// <summary>
        /// The width of the brush in pixels
        /// </summary>
        public float BrushWidth { get; set; }

        /// <summary>
        /// The opacity of the brush
        /// </summary>
        public float BrushOpacity { get; set; }

        // Eraser
        /// <summary>
        /// The width of the erase in pixel
        /// </summary>
        public float EraserWidth { get; set; }

        // FloodFill
        /// <summary>
        /// Color to fill when flood filling
        /// </summary>
        public SelectedColor FloodFillColor { get; set; }

        /// <summary>
        /// The opacity of the flood fill color
        /// </summary>
        public float FloodFillOpacity { get; set; }

        /// <summary>
        /// The tolerance of the flood fill
        /// </summary>
        public float FloodFillTolerance { get; set; }

        // CalligraphyPen
        /// <summary>
        /// The fill color of the calligraphy pen
        /// </summary>
        public SelectedColor CalligraphyPenFillColor { get; set; }

        /// <summary>
        /// The size of the calligraphy pen in pixels
        /// </summary>
        public float CalligraphyPenWidth { get; set; }

        // Smudge
        /// <summary>
        /// The width of the smudge tool
        /// </summary>
        public float SmudgeWidth { get; set; }

        /// <summary>
        /// The softness of the smudge tool
        /// </summary>
        public float SmudgeSoftness { get; set; }

        // Blur
        /// <summary>
        /// The width of the blur
        /// </summary>
        public float BlurWidth { get; set; }

        /// <summary>
        /// The intensity of the blur
        /// </summary>
        public float BlurIntensity { get; set; }

        // AirBrush
        /// <summary>
        /// The fill color of the air brush
        /// </summary>
        public SelectedColor AirBrushColor { get; set; }

        /// <summary>
        /// The size of the air brush in pixels
        /// </summary>
        public float AirBrushWidth { get; set; }

        /// <summary>
        /// The softness level of the air brush (hardness is 1 - softness)
        /// </summary>
        public float AirBrushSoftness { get; set; }

        /// <summary>
        /// The opacity of the air brush
        /// </summary>
        public float AirBrushOpacity { get; set; }

        // ShapeBrush
        /// <summary>
        /// The fill color of the shape brush
        /// </summary>
        public SelectedColor ShapeBrushColor { get; set; }

        /// <summary>
        /// The size of the shape brush
        /// </summary>
        public float ShapeBrushWidth { get; set; }

        /// <summary>
        /// The opacity of the shape brush
        /// </summary>
        public float ShapeBrushOpacity { get; set; }

        /// <summary>
        /// The spacing of the shape brush
        /// </summary>
        public float ShapeBrushSpacing { get; set; }

        /// <summary>
        /// The shape to use for the shape brush based on index
        /// </summary>
        public int ShapeBrushMaskIndex { get; set; }

        // ColorReplace
        /// <summary>
        /// The replacement color for the recolor tool
        /// </summary>
        public SelectedColor RecolorColor { get; set; }

        /// <summary>
        /// The size of the recolor tool (size of the recolor)
        /// </summary>
        public float RecolorWidth { get; set; }

        // CloneStamp
        /// <summary>
        /// The width of the clone stamp
        /// </summary>
        public float CloneStampWidth { get; set; }

        /// <summary>
        /// The softness level of the clone stamp
        /// </summary>
        public float CloneStampSoftness { get; set; }

        /// <summary>
        /// The opacity of the clone stamp
        /// </summary>
        public float CloneStampOpacity { get; set; }

        // SprayPaint
        /// <summary>
        /// The color of the spray paint
        /// </summary>
        public SelectedColor SprayPaintColor { get; set; }

        /// <summary>
        /// The width of the spray paint in pixels
        /// </summary>
        public float SprayPaintWidth { get; set; }

        /// <summary>
        /// The opacity of the spray paint
        /// </summary>
        public float SprayPaintOpacity { get; set; }

        /// <summary>
        /// The density of the spray paint
        /// </summary>
        public float SprayPaintDensity { get; set; }

        // Chalk
        /// <summary>
        /// The fill color of the chalk tool
        /// </summary>
        public SelectedColor ChalkColor { get; set; }

        /// <summary>
        /// The size of the chalk tool
        /// </summary>
        public float ChalkWidth { get; set; }

        /// <summary>
        /// The opacity of the chalk tool
        /// </summary>
        public float ChalkOpacity { get; set; }

        /// <summary>
        /// The density of the chalk tool
        /// </summary>
        public float ChalkDensity { get; set; }

        // Text
        /// <summary>
        /// The previous text draw tool text
        /// </summary>
        public string TextPreviousText { get; set; }

        /// <summary>
        /// The font index for the text draw tool
        /// </summary>
        public int TextFontIndex { get; set; }

        /// <summary>
        /// The font size of the text draw tool
        /// </summary>
        public float TextFontSize { get; set; }

        /// <summary>
        /// The fill color of the text draw tool
        /// </summary>
        public SelectedColor TextFillColor { get; set; }

        /// <summary>
        /// The outline color of the text draw tool
        /// </summary>
        public SelectedColor TextOutlineColor { get; set; }

        /// <summary>
        /// The outline size of the text draw tool
        /// </summary>
        public float TextOutlineSize { get; set; }

        /// <summary>
        /// The text opacity of the draw tool
        /// </summary>
        public float TextTextOpacity { get; set; }

        /// <summary>
        /// The alignment option for the text draw tool
        /// </summary>
        public TextAlignment TextAlignment { get; set; }

        /// <summary>
        /// The glow color of the text draw tool
        /// </summary>
        public SelectedColor TextGlowColor { get; set; }

        /// <summary>
        /// The glow width of the text draw tool
        /// </summary>
        public float TextGlowWidth { get; set; }

        /// <summary>
        /// The x offset of the text glow
        /// </summary>
        public float TextGlowXOffset { get; set; }

        /// <summary>
        /// The y offset of the text glow
        /// </summary>
        public float TextGlowYOffset { get; set; }

        /// <summary>
        /// The background color of the text
        /// </summary>
        public SelectedColor TextBackgroundColor { get; set; }

        /// <summary>
        /// The border color of the text
        /// </summary>
        public SelectedColor TextBorderColor { get; set; }

        /// <summary>
        /// The border width of the text
        /// </summary>
        public float TextBorderWidth { get; set; }

        /// <summary>
        /// The border corner radius of the text
        /// </summary>
        public float TextBorderCornerRadius { get; set; }

        /// <summary>
        /// The background opacity of the text
        /// </summary>
        public float TextBackgroundOpacity { get; set; }
    }
}
