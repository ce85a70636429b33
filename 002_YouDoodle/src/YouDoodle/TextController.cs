/*
 * Presents a modal editor for styling a block of text and turns the result into a movable,
 * scalable, rotatable overlay. Each control writes its value both into the shared
 * Settings.Instance, so the next editor opens with the last choices, and into a live
 * CustomTextView preview. Starting the controller opens the editor at once; confirming it copies
 * the preview into a new CustomTextView wrapped in a rotate/scale/move view. Tapping that overlay
 * later opens a fresh editor filled from the existing text view and, on confirm, copies the edits
 * back into it.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    /// <summary>
    /// Insert controller for text: the nested TextOptionsView does the editing, and AddTapped
    /// pushes, pops and reopens it.
    /// </summary>
    public class TextController : BaseInsertController
    {
        /// <summary>
        /// Modal panel holding every text style control; its fields are found in the inflated
        /// layout during Initialize, so none of them can be used before Initialize has run.
        /// </summary>
        private class TextOptionsView : ModalView
        {
            /// <summary>
            /// The layout's ContentView, used only to size the rows of the glow, background and
            /// border color pickers.
            /// </summary>
            private ViewGroup contentView;
            private RelativeLayout viewFlipper;
            private EditText textBox;
            private CustomTextView textPreview;
            private Spinner fontName;
            private SliderWithText sizeSlider;
            private ColorPickerScrollView fillColorPicker;
            private ColorPickerScrollView outlineColorPicker;
            private SliderWithText outlineSizeSlider;
            private SliderWithText textOpacitySlider;
            private ColorPickerScrollView glowColorPicker;
            private SliderWithText glowWidthSlider;
            private SliderWithText glowXOffsetSlider;
            private SliderWithText glowYOffsetSlider;
            private ColorPickerScrollView backgroundColorPicker;
            private ColorPickerScrollView borderColorPicker;
            private SliderWithText borderWidthSlider;
            private SliderWithText borderCornerRadiusSlider;
            private SliderWithText backgroundOpacitySlider;

            /// <summary>
            /// Scratch objects reused by OnInterceptTouchEvent so no Rect or array is allocated for
            /// each touch.
            /// </summary>
            private readonly Rect hitRect = new Rect();
            private readonly int[] screenPos = new int[2];
            /// <summary>
            /// A 4x5 identity color matrix in row-major order; index 18 is row 3, column 3, the
            /// alpha multiplier. UpdateTextOpacity and UpdateBackgroundOpacity both overwrite that
            /// entry, so each reads its opacity back from it right after writing it.
            /// </summary>
            private readonly float[] alphaMatrix = new float[]
            {
                1, 0, 0, 0, 0,
                0, 1, 0, 0, 0,
                0, 0, 1, 0, 0,
                0, 0, 0, 1, 0 // this is the alpha, just the alpha
            };

            public TextOptionsView(Context context)
                : base(context)
            {
            }

            /// <summary>
            /// Spinner adapter listing FontController.Instance.FontFiles; a position in this list
            /// is the font index kept in the settings.
            /// </summary>
            private class FontNameAdapter : ArrayAdapter<string>
            {
                /// <summary>
                /// The resource id 0 is not used for inflation, because GetView is overridden and
                /// inflates FontNameListItem itself.
                /// </summary>
                public FontNameAdapter(Context context) : base(context, 0)
                {
                    AddAll(FontController.Instance.FontFiles);
                }

                /// <summary>
                /// Uses the same row view for the open drop-down as for the closed spinner, so each
                /// entry is drawn in its own typeface.
                /// </summary>
                public override View GetDropDownView(int position, View convertView, ViewGroup parent)
                {
                    return GetView(position, convertView, parent);
                }

                public override View GetView(int position, View convertView, ViewGroup parent)
                {
                    TextView v = convertView as TextView;
                    // A recycled convertView is reused and a new row is inflated only when none is
                    // given. Name and typeface are set on every call because a recycled row still
                    // shows an earlier position.
                    if (convertView == null)
                    {
                        v = View.Inflate(Context, Resource.Layout.FontNameListItem, null) as TextView;
                    }
                    v.Text = FontController.Instance.FontFiles[position];
                    v.Typeface = FontController.Instance.GetFont(position);
                    return v;
                }
            }

            /// <summary>
            /// Acts as a tab switcher: the child whose Id matches becomes visible and all others
            /// are set to Gone, so they take no layout space. An id that matches no child leaves
            /// every page hidden.
            /// </summary>
            private void ShowFlipperView(int id)
            {
                for (int i = 0; i < viewFlipper.ChildCount; i++)
                {
                    View child = viewFlipper.GetChildAt(i);
                    if (child.Id == id)
                    {
                        child.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        child.Visibility = ViewStates.Gone;
                    }
                }
            }

            /// <summary>
            /// Wires the three tab buttons to pages of the flipper; viewFlipper is assigned here
            /// first because the click handlers call ShowFlipperView.
            /// </summary>
            private void SetupNavigation ()
            {
                titleLabel.Text = Resources.GetString(Resource.String.text_options_title);

                viewFlipper = UIUtility.FindViewByIdRecursive<RelativeLayout>(this, Resource.Id.ViewFlipper);

                Button textViewButton = UIUtility.FindViewByIdRecursive<Button>(this, Resource.Id.TextButton);
                textViewButton.Click += (sender, e) => { ShowFlipperView(Resource.Id.TextView); };

                Button styleButton = UIUtility.FindViewByIdRecursive<Button>(this, Resource.Id.StyleButton);
                styleButton.Click += (sender, e) => { ShowFlipperView(Resource.Id.TextSubView1); };

                Button backgroundButton = UIUtility.FindViewByIdRecursive<Button>(this, Resource.Id.BackgroundButton);
                backgroundButton.Click += (sender, e) => { ShowFlipperView(Resource.Id.BackgroundView); };
            }

            /// <summary>
            /// Fill color goes to three places: the preview's settings, the saved settings and, as
            /// a BitmapShader from TextureManager, the text paint. Invalidate makes the preview
            /// redraw with the new shader.
            /// </summary>
            private void UpdateFillColor()
            {
                textPreview.Settings.FillColor = Settings.Instance.TextFillColor = fillColorPicker.SelectedColor;
                textPreview.TextPaint.SetShader(TextureManager.Instance.GetFullImage<BitmapShader>(fillColorPicker.SelectedColor));
                textPreview.Invalidate();
            }

            /// <summary>
            /// Same flow as UpdateFillColor, applied to the outline paint.
            /// </summary>
            private void UpdateOutlineColor()
            {
                textPreview.Settings.OutlineColor = Settings.Instance.TextOutlineColor = outlineColorPicker.SelectedColor;
                textPreview.TextOutlinePaint.SetShader(TextureManager.Instance.GetFullImage<BitmapShader>(outlineColorPicker.SelectedColor));
                textPreview.Invalidate();
            }

            /// <summary>
            /// Maps the 1–100 slider to an alpha multiplier: a value of 40 puts 0.4 at index 18, so
            /// every drawn pixel of the text, its shadow and its outline keeps 40% of its alpha.
            /// One filter object is shared by the three paints.
            /// </summary>
            private void UpdateTextOpacity()
            {
                ColorMatrix cm = new ColorMatrix();
                alphaMatrix[18] = textOpacitySlider.Value * 0.01f;
                cm.Set(alphaMatrix);
                ColorMatrixColorFilter filter = new ColorMatrixColorFilter(cm);
                textPreview.TextPaint.SetColorFilter(filter);
                textPreview.ShadowPaint.SetColorFilter(filter);
                textPreview.TextOutlinePaint.SetColorFilter(filter);
                textPreview.Invalidate();
                // The stored opacity is the 0.01–1.0 fraction, not the slider percentage;
                // SetupTextOpacitySlider and SetTextView multiply it by 100 when reading it back.
                textPreview.Settings.Opacity = Settings.Instance.TextTextOpacity = alphaMatrix[18];
            }

            /// <summary>
            /// Only textBox is found here; the textPreview used in its handlers is found in
            /// SetupTextPreview, which Initialize runs next.
            /// </summary>
            private void SetupTextBox()
            {
                textBox = UIUtility.FindViewByIdRecursive<EditText>(this, Resource.Id.TextEntry);
                textBox.FocusChange += (sender, e) =>
                {
                    if (e.HasFocus)
                    {
                        // if text is small (like a single character), meant to be replaced it seems from QA/client feedback
                        // if text was bigger, don't select it I guess
                        if (textBox.Text.Length < 10)
                        {
                            textBox.SelectAll();
                        }
                        // While typing, the preview is hidden so only the edit box shows; the two
                        // views swap back when focus leaves.
                        textPreview.Visibility = ViewStates.Invisible;
                    }
                    else
                    {
                        textBox.Visibility = ViewStates.Invisible;
                        textPreview.Visibility = ViewStates.Visible;
                        textPreview.Text = textBox.Text;
                    }
                };
                // Every keystroke updates the preview text and the remembered text, so the last
                // entry is offered the next time the editor opens.
                textBox.TextChanged +=  (sender, e) =>
                {
                    Settings.Instance.TextPreviousText = textPreview.Text = textBox.Text;
                };
            }

            /// <summary>
            /// Shows the hidden edit box, focuses it and asks the input method manager to open the
            /// soft keyboard for it.
            /// </summary>
            private void TextPreviewClick(object sender, EventArgs e)
            {
                textBox.Visibility = ViewStates.Visible;
                textBox.RequestFocus();
                ((InputMethodManager)Context.GetSystemService(Context.InputMethodService)).ShowSoftInput(textBox, 0);
            }

            /// <summary>
            /// Sets up the preview and the font spinner. The spinner handler is attached before
            /// SetSelection, and the saved font is also applied to the preview directly, so the
            /// preview shows the saved font index at setup.
            /// </summary>
            private void SetupTextPreview()
            {
                textPreview = UIUtility.FindViewByIdRecursive<CustomTextView>(this, Resource.Id.TextPreview);
                textPreview.TextPaint.Color = Color.White;
                textPreview.Click += TextPreviewClick;
                fontName = UIUtility.FindViewByIdRecursive<Spinner>(this, Resource.Id.FontName);
                fontName.Adapter = new FontNameAdapter(Context);
                fontName.ItemSelected += (sender, e) =>
                {
                    textPreview.Typeface = FontController.Instance.GetFont(e.Position);
                    textPreview.Settings.FontIndex = e.Position;
                    Settings.Instance.TextFontIndex = e.Position;
                };
                fontName.SetSelection(Settings.Instance.TextFontIndex);
                textPreview.Settings.FontIndex = Settings.Instance.TextFontIndex;
                textPreview.Typeface = FontController.Instance.GetFont(Settings.Instance.TextFontIndex);
                // Restores the last entered text into both views only when it holds more than
                // whitespace; otherwise the layout's text stays.
                if (!string.IsNullOrWhiteSpace(Settings.Instance.TextPreviousText))
                {
                    textPreview.Text = textBox.Text = Settings.Instance.TextPreviousText;
                }
            }

            /// <summary>
            /// Slider values are in scale-independent units and multiplied by
            /// DeviceInfo.ScreenScale for pixels: a size of 20 at scale 3 gives 60 px. The range is
            /// 4–100, starting from the saved size.
            /// </summary>
            private void SetupSizeSlider()
            {
                sizeSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.TextSizeSlider);
                sizeSlider.ValueChanged += (sender, e) =>
                {
                    textPreview.TextSizePx = sizeSlider.Value * DeviceInfo.ScreenScale;
                    Settings.Instance.TextFontSize = sizeSlider.Value;
                };
                sizeSlider.SetRange(4, 100, Settings.Instance.TextFontSize);
                sizeSlider.CircleView.Visibility = ViewStates.Gone;
                // Applies the starting size to the preview at setup as well as on each later
                // change.
                textPreview.TextSizePx = sizeSlider.Value * DeviceInfo.ScreenScale;
            }

            /// <summary>
            /// The handler is attached before the saved color is selected, and UpdateFillColor is
            /// also called directly so preview and settings hold the saved color at setup.
            /// </summary>
            private void SetupFillColorPicker()
            {
                fillColorPicker = UIUtility.FindViewByIdRecursive<ColorPickerScrollView>(this, Resource.Id.TextFillColorPicker);
                fillColorPicker.HighlightedViewChanged += (sender, e) => { UpdateFillColor(); };
                fillColorPicker.PopulateColors();
                fillColorPicker.Rows = 1;
                fillColorPicker.SelectedColor = Settings.Instance.TextFillColor;
                UpdateFillColor();
            }

            /// <summary>
            /// Outline width runs 0–10 units, scaled by ScreenScale to pixels like the text size;
            /// the color picker follows the same setup as the fill picker.
            /// </summary>
            private void SetupOutline()
            {
                outlineColorPicker = UIUtility.FindViewByIdRecursive<ColorPickerScrollView>(this, Resource.Id.TextOutlineColorPicker);
                outlineSizeSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.TextOutlineSizeSlider);
                outlineSizeSlider.CircleView.Visibility = ViewStates.Gone;
                outlineSizeSlider.ValueChanged += (sender, e) =>
                {
                    Settings.Instance.TextOutlineSize = outlineSizeSlider.Value;
                    textPreview.OutlineSizePx = outlineSizeSlider.Value * DeviceInfo.ScreenScale;
                };
                outlineSizeSlider.SetRange(0.0f, 10.0f, Settings.Instance.TextOutlineSize);
                outlineColorPicker.HighlightedViewChanged += (sender, e) => { UpdateOutlineColor(); };
                outlineColorPicker.PopulateColors();
                outlineColorPicker.Rows = 1;
                outlineColorPicker.SelectedColor = Settings.Instance.TextOutlineColor;
                UpdateOutlineColor();
            }

            /// <summary>
            /// The saved opacity fraction becomes a percentage for the slider, so 0.75 starts it at
            /// 75; the minimum of 1 means this slider cannot make the text fully transparent.
            /// </summary>
            private void SetupTextOpacitySlider()
            {
                textOpacitySlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.TextOpacitySlider);
                textOpacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.TextTextOpacity * 100.0f);
                textOpacitySlider.CircleView.Visibility = ViewStates.Gone;
                textOpacitySlider.TextSuffix = "%";
                textOpacitySlider.ValueChanged += (sender, e) => { UpdateTextOpacity(); };
                UpdateTextOpacity();
            }

            /// <summary>
            /// Each of the six alignment buttons writes its TextAlignment value to both the preview
            /// and the saved settings; the last line applies the saved alignment at setup.
            /// </summary>
            private void SetupTextAlignment()
            {
                ImageButton buttonLeftBefore = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.ButtonAlignLeftBefore);
                buttonLeftBefore.Click += (sender, e) => { Settings.Instance.TextAlignment = textPreview.TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment.LeftBefore; };
                ImageButton buttonLeftCenter = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.ButtonAlignLeftCenter);
                buttonLeftCenter.Click += (sender, e) => { Settings.Instance.TextAlignment = textPreview.TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment.LeftCenter; };
                ImageButton buttonLeftAfter = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.ButtonAlignLeftAfter);
                buttonLeftAfter.Click += (sender, e) => { Settings.Instance.TextAlignment = textPreview.TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment.LeftAfter; };
                ImageButton buttonRightBefore = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.ButtonAlignRightBefore);
                buttonRightBefore.Click += (sender, e) => { Settings.Instance.TextAlignment = textPreview.TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment.RightBefore; };
                ImageButton buttonRightCenter = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.ButtonAlignRightCenter);
                buttonRightCenter.Click += (sender, e) => { Settings.Instance.TextAlignment = textPreview.TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment.RightCenter; };
                ImageButton buttonRightAfter = UIUtility.FindViewByIdRecursive<ImageButton>(this, Resource.Id.ButtonAlignRightAfter);
                buttonRightAfter.Click += (sender, e) => { Settings.Instance.TextAlignment = textPreview.TextAlignment = DigitalRubyShared.YouDoodle.TextAlignment.RightAfter; };
                textPreview.TextAlignment = Settings.Instance.TextAlignment;
            }

            /// <summary>
            /// Saves all four glow values, then applies them to the preview's shadow. The picker's
            /// selection object is kept in the preview settings, while the shadow gets a plain
            /// Color rebuilt from its red, green, blue and alpha components. Width and offsets are
            /// passed without ScreenScale, unlike the size and border sliders.
            /// </summary>
            private void UpdateGlow()
            {
                Settings.Instance.TextGlowColor = glowColorPicker.SelectedColor;
                Settings.Instance.TextGlowWidth = glowWidthSlider.Value;
                Settings.Instance.TextGlowXOffset = glowXOffsetSlider.Value;
                Settings.Instance.TextGlowYOffset = glowYOffsetSlider.Value;

                Color color = new Color
                (
                    glowColorPicker.SelectedColor.Color.Red,
                    glowColorPicker.SelectedColor.Color.Green,
                    glowColorPicker.SelectedColor.Color.Blue,
                    glowColorPicker.SelectedColor.Color.Alpha
                );
                textPreview.Settings.ShadowColor = glowColorPicker.SelectedColor;
                textPreview.ShadowColor = color;
                textPreview.ShadowRadius = glowWidthSlider.Value;
                textPreview.ShadowOffsetX = glowXOffsetSlider.Value;
                textPreview.ShadowOffsetY = glowYOffsetSlider.Value;
            }

            /// <summary>
            /// The glow picker hides extended colors and sizes its rows from contentView, which
            /// Initialize assigns first. Width runs 0–25 and both offsets −50 to 50, each starting
            /// from the saved value; the final UpdateGlow applies them all.
            /// </summary>
            private void SetupGlowOptions()
            {
                glowColorPicker = UIUtility.FindViewByIdRecursive<ColorPickerScrollView>(this, Resource.Id.GlowColorPicker);
                glowWidthSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.GlowWidthSlider);
                glowWidthSlider.CircleView.Visibility = ViewStates.Gone;
                glowXOffsetSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.GlowXOffsetSlider);
                glowXOffsetSlider.CircleView.Visibility = ViewStates.Gone;
                glowYOffsetSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.GlowYOffsetSlider);
                glowYOffsetSlider.CircleView.Visibility = ViewStates.Gone;
                glowColorPicker.ShowExtended = false;
                glowColorPicker.PopulateColors();
                glowColorPicker.CalculateRows(contentView, 4, 350);
                glowColorPicker.SelectedColor = Settings.Instance.TextGlowColor;
                glowColorPicker.HighlightedViewChanged += (sender, e) => { UpdateGlow(); };
                glowWidthSlider.SetRange(0.0f, 25.0f, Settings.Instance.TextGlowWidth);
                glowWidthSlider.ValueChanged += (sender, e) => { UpdateGlow(); };
                glowXOffsetSlider.SetRange(-50.0f, 50.0f, Settings.Instance.TextGlowXOffset);
                glowXOffsetSlider.ValueChanged += (sender, e) => { UpdateGlow(); };
                glowYOffsetSlider.SetRange(-50.0f, 50.0f, Settings.Instance.TextGlowYOffset);
                glowYOffsetSlider.ValueChanged += (sender, e) => { UpdateGlow(); };
                UpdateGlow();
            }

            /// <summary>
            /// Same alpha-matrix approach as UpdateTextOpacity, but the filter goes on the
            /// background and border paints, so box and text opacity are independent: 30 here gives
            /// the box 0.3 while the text keeps its own alpha.
            /// </summary>
            private void UpdateBackgroundOpacity()
            {
                ColorMatrix cm = new ColorMatrix();
                alphaMatrix[18] = backgroundOpacitySlider.Value * 0.01f;
                cm.Set(alphaMatrix);
                ColorMatrixColorFilter filter = new ColorMatrixColorFilter(cm);
                textPreview.BackgroundPaint.SetColorFilter(filter);
                textPreview.BorderPaint.SetColorFilter(filter);
                textPreview.Invalidate();
                textPreview.Settings.BackgroundOpacity = Settings.Instance.TextBackgroundOpacity = alphaMatrix[18];
            }

            /// <summary>
            /// Besides the shader, the paint alpha is set from the chosen color's alpha, so a color
            /// with alpha 0 draws no background.
            /// </summary>
            private void UpdateBackgroundColor()
            {
                textPreview.Settings.BackgroundColor = Settings.Instance.TextBackgroundColor = backgroundColorPicker.SelectedColor;
                textPreview.BackgroundPaint.SetShader(TextureManager.Instance.GetFullImage<BitmapShader>(backgroundColorPicker.SelectedColor));
                textPreview.BackgroundPaint.Alpha = backgroundColorPicker.SelectedColor.Color.Alpha;
                textPreview.Invalidate();                
            }

            /// <summary>
            /// Border counterpart of UpdateBackgroundColor, using BorderPaint.
            /// </summary>
            private void UpdateBorderColor()
            {
                textPreview.Settings.BorderColor = Settings.Instance.TextBorderColor = borderColorPicker.SelectedColor;
                textPreview.BorderPaint.SetShader(TextureManager.Instance.GetFullImage<BitmapShader>(borderColorPicker.SelectedColor));
                textPreview.BorderPaint.Alpha = borderColorPicker.SelectedColor.Color.Alpha;
                textPreview.Invalidate();
            }

            /// <summary>
            /// Border width and corner radius are saved in units and applied in pixels: 10 units at
            /// scale 2 give 20 px.
            /// </summary>
            private void UpdateBorderWidth()
            {
                Settings.Instance.TextBorderWidth = borderWidthSlider.Value;
                textPreview.BorderWidthPx = borderWidthSlider.Value * DeviceInfo.ScreenScale;
            }

            private void UpdateBorderCornerRadius()
            {
                Settings.Instance.TextBorderCornerRadius = borderCornerRadiusSlider.Value;
                textPreview.BorderCornerRadiusPx = borderCornerRadiusSlider.Value * DeviceInfo.ScreenScale;
            }

            /// <summary>
            /// Both pickers here offer a transparent entry, so the text can have no box or no
            /// border. Width and radius run 0–50 units and opacity 1–100 %; after the handlers are
            /// attached, the five update calls push the saved values into the preview once.
            /// </summary>
            private void SetupBackgroundOptions()
            {
                backgroundColorPicker = UIUtility.FindViewByIdRecursive<ColorPickerScrollView>(this, Resource.Id.BackgroundFillColorPicker);
                borderColorPicker = UIUtility.FindViewByIdRecursive<ColorPickerScrollView>(this, Resource.Id.BorderColorPicker);
                borderWidthSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.BorderWidthSlider);
                borderWidthSlider.CircleView.Visibility = ViewStates.Gone;
                borderCornerRadiusSlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.BorderCornerRadiusSlider);
                borderCornerRadiusSlider.CircleView.Visibility = ViewStates.Gone;
                backgroundOpacitySlider = UIUtility.FindViewByIdRecursive<SliderWithText>(this, Resource.Id.BackgroundOpacitySlider);
                backgroundOpacitySlider.CircleView.Visibility = ViewStates.Gone;
                backgroundColorPicker.ShowTransparent = true;
                backgroundColorPicker.PopulateColors();
                backgroundColorPicker.CalculateRows(contentView, 4, 350);
                backgroundColorPicker.SelectedColor = Settings.Instance.TextBackgroundColor;
                backgroundColorPicker.HighlightedViewChanged += (sender, e) => { UpdateBackgroundColor(); };
                borderColorPicker.ShowTransparent = true;
                borderColorPicker.PopulateColors();
                borderColorPicker.CalculateRows(contentView, 4, 350);
                borderColorPicker.SelectedColor = Settings.Instance.TextBorderColor;
                borderColorPicker.HighlightedViewChanged += (sender, e) => { UpdateBorderColor(); };
                borderWidthSlider.SetRange(0.0f, 50.0f, Settings.Instance.TextBorderWidth);
                borderWidthSlider.ValueChanged += (sender, e) => { UpdateBorderWidth(); };
                borderCornerRadiusSlider.SetRange(0.0f, 50.0f, Settings.Instance.TextBorderCornerRadius);
                borderCornerRadiusSlider.ValueChanged += (sender, e) => { UpdateBorderCornerRadius(); };
                backgroundOpacitySlider.SetRange(1.0f, 100.0f, Settings.Instance.TextBackgroundOpacity * 100.0f);
                backgroundOpacitySlider.CircleView.Visibility = ViewStates.Gone;
                backgroundOpacitySlider.TextSuffix = "%";
                backgroundOpacitySlider.ValueChanged += (sender, e) => { UpdateBackgroundOpacity(); };
                UpdateBackgroundColor();
                UpdateBorderColor();
                UpdateBorderWidth();
                UpdateBorderCornerRadius();
                UpdateBackgroundOpacity();
            }

            /// <summary>
            /// The layoutId argument is ignored and TextOptions is always inflated. Order matters:
            /// contentView is needed by the glow and background pickers, the text box must exist
            /// before SetupTextPreview writes its text, and the preview must exist before every
            /// later setup step uses it.
            /// </summary>
            protected override void Initialize(int layoutId)
            {
                base.Initialize(Resource.Layout.TextOptions);
                contentView = UIUtility.FindViewByIdRecursive<ViewGroup>(this, Resource.Id.ContentView);
                SetupNavigation();
                SetupTextBox();
                SetupTextPreview();
                SetupSizeSlider();
                SetupFillColorPicker();
                SetupOutline();
                SetupTextOpacitySlider();
                SetupTextAlignment();
                SetupGlowOptions();
                SetupBackgroundOptions();
            }

            /// <summary>
            /// Returns a new view carrying the preview's properties, with DrawPreviewBorder turned
            /// on, for placing as an overlay.
            /// </summary>
            public CustomTextView GetTextView()
            {
                CustomTextView ret = new CustomTextView(Context);
                ret.DrawPreviewBorder = true;
                textPreview.CopyPropertiesTo(ret);
                return ret;
            }

            /// <summary>
            /// Loads an existing text view into the editor: its properties are copied onto the
            /// preview, then each control is set to match. Pixel values are divided by ScreenScale
            /// back into slider units, so a 60 px size at scale 3 sets the slider to 20, and stored
            /// fractions are multiplied by 100 for the opacity sliders.
            /// </summary>
            public void SetTextView(CustomTextView v)
            {
                v.CopyPropertiesTo(textPreview);
                textBox.Text = v.Text;
                fontName.SetSelection(v.Settings.FontIndex);
                sizeSlider.Value = v.TextSizePx / DeviceInfo.ScreenScale;
                fillColorPicker.SelectedColor = v.Settings.FillColor;
                outlineColorPicker.SelectedColor = v.Settings.OutlineColor;
                outlineSizeSlider.Value = v.OutlineSizePx / DeviceInfo.ScreenScale;
                textOpacitySlider.Value = v.Settings.Opacity * 100.0f;
                glowColorPicker.SelectedColor = v.Settings.ShadowColor;
                glowWidthSlider.Value = v.ShadowRadius;
                glowXOffsetSlider.Value = v.ShadowOffsetX;
                glowYOffsetSlider.Value = v.ShadowOffsetY;
                backgroundColorPicker.SelectedColor = v.Settings.BackgroundColor;
                borderColorPicker.SelectedColor = v.Settings.BorderColor;
                borderWidthSlider.Value = v.BorderWidthPx / DeviceInfo.ScreenScale;
                borderCornerRadiusSlider.Value = v.BorderCornerRadiusPx / DeviceInfo.ScreenScale;
                backgroundOpacitySlider.Value = v.Settings.BackgroundOpacity * 100.0f;
            }

            /// <summary>
            /// Writes the edited preview back onto an existing view, used when an overlay's text is
            /// edited again.
            /// </summary>
            public void CopyToTextView(CustomTextView v)
            {
                textPreview.CopyPropertiesTo(v);
            }

            /// <summary>
            /// Detaches the preview's click handler, the one handler here attached through a named
            /// method.
            /// </summary>
            public void Cleanup()
            {
                textPreview.Click -= TextPreviewClick;
            }

            /// <summary>
            /// While the edit box has focus, a touch outside it closes the keyboard and clears
            /// focus, which makes the focus handler swap the preview back in.
            /// </summary>
            public override bool OnInterceptTouchEvent(MotionEvent e)
            {
                if (textBox.Visibility == ViewStates.Visible && textBox.HasFocus)
                {
                    // if we are outside the edit box, hide the keyboard
                    textBox.GetHitRect(hitRect);
                    // GetHitRect gives coordinates relative to the parent but RawX and RawY are
                    // screen coordinates, so the rect is moved to the box's screen position while
                    // keeping its width and height.
                    textBox.GetLocationOnScreen(screenPos);
                    hitRect.Set(screenPos[0], screenPos[1], screenPos[0] + hitRect.Width(), screenPos[1] + hitRect.Height());
                    if (!hitRect.Contains((int)e.RawX, (int)e.RawY))
                    {
                        ((InputMethodManager)Context.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(textBox.WindowToken, 0);
                        textBox.ClearFocus();

                        // if release in keyboard, don't pass the touch to parent
                        if (e.RawY > 128)
                        {
                            return true;
                        }
                    }
                }
                return base.OnInterceptTouchEvent(e);
            }
        }

        /// <summary>
        /// Opens a new editor. On confirm, the styled text becomes the content of a
        /// rotate/scale/move view; on cancel nothing is created. Either way the editor is popped.
        /// </summary>
        protected override void AddTapped()
        {
            base.AddTapped();

            TextOptionsView settingsView = new TextOptionsView(inputs.Activity);
            settingsView.Dismissed = (v, cancel) =>
            {
                if (!cancel)
                {
                    settingsView.Cleanup();
                    // textView is captured by the tap handler below, so later edits go into this
                    // same object.
                    CustomTextView textView = settingsView.GetTextView();
                    CreateRotateScaleMoveViewWithContentView(textView, (rotateScaleMoveView) =>
                    {
                        rotateScaleMoveView.UseWidthAndHeightWhenScaling = true;
                        // Each tap builds a fresh editor filled from the current text view rather
                        // than reusing the first editor.
                        rotateScaleMoveView.Tapped += (sender, e) =>
                        {
                            TextOptionsView settingsView2 = new TextOptionsView(inputs.Activity);
                            settingsView2.SetTextView(textView);
                            // Edits are copied back only on confirm; cancel leaves the overlay
                            // unchanged, and the editor is popped in both cases.
                            settingsView2.Dismissed = (v2, cancel2) =>
                            {
                                if (!cancel2)
                                {
                                    settingsView2.CopyToTextView(textView);
                                }
                                UIUtility.PopView(v2);
                            };
                            UIUtility.PushView(settingsView2);
                        };
                    });
                }
                UIUtility.PopView(v);
            };
            UIUtility.PushView(settingsView);
        }

        public override int NavigationBarLayoutId
        {
            get { return Resource.Layout.NavigationBarInsertText; }
        }

        /// <summary>
        /// Starting the controller runs the base start and then opens the text editor at once.
        /// </summary>
        public override void Start()
        {
            base.Start();
            AddTapped();
        }
    }
}
