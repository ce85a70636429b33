/*
 * A layer that holds text and its styling, stored in a binary stream after the base layer data.
 * The constructor reads the fields in exactly the order Serialize writes them. That order is text,
 * opacity, font, alignment, then the colors with their sizes, offsets and opacities for outline,
 * shadow, three-D, border and background. Changing or reordering a field in one method but not the
 * other breaks reading of saved layers.
 */
using System.IO;

namespace DigitalRubyShared.YouDoodle
{
    public class TextLayer : Layer
    {
        /// <summary>
        /// The base constructor reads the shared layer fields first, so the reader is already at
        /// the text. Each color is read by SelectedColor's reader constructor, which pairs with its
        /// Export.
        /// </summary>
        public TextLayer(BinaryReader reader) : base(reader)
        {
            Text = reader.ReadString();
            TextOpacity = reader.ReadSingle();
            FontName = reader.ReadString();
            FontSize = reader.ReadSingle();
            // Alignment is stored as a single byte, so an enum value above 255 would be cut off.
            Alignment = (TextAlignment)reader.ReadByte();
            FillColor = new SelectedColor(reader);
            OutlineColor = new SelectedColor(reader);
            OutlineWidth = reader.ReadSingle();
            ShadowColor = new SelectedColor(reader);
            ShadowRadius = reader.ReadSingle();
            ShadowOffsetX = reader.ReadSingle();
            ShadowOffsetY = reader.ReadSingle();
            ThreeDColor = new SelectedColor(reader);
            ThreeDOpacity = reader.ReadSingle();
            ThreeDSize = reader.ReadSingle();
            ThreeDOffsetX = reader.ReadSingle();
            ThreeDOffsetY = reader.ReadSingle();
            BorderColor = new SelectedColor(reader);
            BorderOpacity = reader.ReadSingle();
            BorderWidth = reader.ReadSingle();
            CornerRadius = reader.ReadSingle();
            BackgroundColor = new SelectedColor(reader);
            BackgroundOpacity = reader.ReadSingle();
        }

        public override void Serialize(BinaryWriter writer)
        {
            base.Serialize(writer);
            // BinaryWriter writes length-prefixed strings, which ReadString expects. Text and
            // FontName must not be null, because Write throws on a null string.
            writer.Write(Text);
            writer.Write(TextOpacity);
            writer.Write(FontName);
            writer.Write(FontSize);
            writer.Write((byte)Alignment);
            FillColor.Export(writer);
            OutlineColor.Export(writer);
            writer.Write(OutlineWidth);
            ShadowColor.Export(writer);
            writer.Write(ShadowRadius);
            writer.Write(ShadowOffsetX);
            writer.Write(ShadowOffsetY);
            ThreeDColor.Export(writer);
            writer.Write(ThreeDOpacity);
            writer.Write(ThreeDSize);
            writer.Write(ThreeDOffsetX);
            writer.Write(ThreeDOffsetY);
            BorderColor.Export(writer);
            writer.Write(BorderOpacity);
            writer.Write(BorderWidth);
            writer.Write(CornerRadius);
            BackgroundColor.Export(writer);
            writer.Write(BackgroundOpacity);
        }

        /// <summary>
        /// Lets code holding a base Layer tell that it is a text layer.
        /// </summary>
        public override LayerType LayerType { get { return LayerType.Text; } }

        public string Text { get; set; }
        public float TextOpacity { get; set; }
        public string FontName { get; set; }
        public float FontSize { get; set; }
        public TextAlignment Alignment { get; set; }
        public SelectedColor FillColor { get; set; }
        public SelectedColor OutlineColor { get; set; }
        public float OutlineWidth { get; set; }
        public SelectedColor ShadowColor { get; set; }
        public float ShadowRadius { get; set; }
        public float ShadowOffsetX { get; set; }
        public float ShadowOffsetY { get; set; }
        public SelectedColor ThreeDColor { get; set; }
        public float ThreeDOpacity { get; set; }
        public float ThreeDSize { get; set; }
        public float ThreeDOffsetX { get; set; }
        public float ThreeDOffsetY { get; set; }
        public SelectedColor BorderColor { get; set; }
        public float BorderOpacity { get; set; }
        public float BorderWidth { get; set; }
        public float CornerRadius { get; set; }
        public SelectedColor BackgroundColor { get; set; }
        public float BackgroundOpacity { get; set; }
    }
}
