/*
 * Adapts an Android Paint to the shared IDrawCanvasPainter interface, turning each portable
 * setting (colors, joins, caps, blend mode, draw style, opacity) into the matching Paint state.
 * Stroke and fill colors write into the same Paint color and shader, so whichever was assigned
 * last decides what is drawn. A color becomes either a solid Paint color or, when TextureManager
 * holds no plain color for its index, a bitmap shader of the full texture image. Private static
 * helpers build ColorMatrix adjustments for hue, brightness, contrast and saturation, each
 * appended with PostConcat.
 */
using System;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Net.NetworkInformation;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Hardware;
using Android.Graphics;
using Android.Graphics.Drawables;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;
using Java.Nio;
using Android.Opengl;

namespace com.digitalruby.youdoodle
{
	/// <summary>
	/// Paint implementation - just a paint class with textures or solid colors
	/// </summary>
	public class AndroidDrawCanvasPainter : Android.Graphics.Paint, IDrawCanvasPainter
	{
		private BlendMode blendMode;
		private SelectedColor strokeColor;
		private SelectedColor fillColor;

		/// <summary>
		/// Clamps a value into [-p_limit, p_limit]; e.g. 150 with limit 100 becomes 100, and -150
		/// becomes -100.
		/// </summary>
		protected static float CleanValue(float p_val, float p_limit)
		{
			return Math.Min(p_limit, Math.Max(-p_limit, p_val));
		}

		/// <summary>
		/// Contrast lookup indexed by a positive contrast value; AdjustContrast turns the entry
		/// into the matrix scale 1 + entry.
		/// </summary>
		private static readonly double[] deltaIndex = new double[]
		{ 0, 0.01D, 0.02D, 0.04D, 0.05D, 0.06D, 0.07D, 0.08D, 0.1D, 0.11D, 0.12D, 0.14D, 0.15D, 0.16D, 0.17D, 0.18D, 0.2D, 0.21D, 0.22D, 0.24D, 0.25D, 0.27D, 0.28D, 0.3D, 0.32D, 0.34D, 0.36D, 0.38D, 0.4D, 0.42D, 0.44D, 0.46D, 0.48D, 0.5D, 0.53D, 0.56D, 0.59D, 0.62D, 0.65D, 0.68D, 0.71D, 0.74D, 0.77D, 0.8D, 0.83D, 0.86D, 0.89D, 0.92D, 0.95D, 0.98D, 1.0D, 1.06D, 1.12D, 1.18D, 1.24D, 1.3D, 1.36D, 1.42D, 1.48D, 1.54D, 1.6D, 1.66D, 1.72D, 1.78D, 1.84D, 1.9D, 1.96D, 2.0D, 2.12D, 2.25D, 2.37D, 2.5D, 2.62D, 2.75D, 2.87D, 3.0D, 3.2D, 3.4D, 3.6D, 3.8D, 4.0D, 4.3D, 4.7D, 4.9D, 5.0D, 5.5D, 6.0D, 6.5D, 6.8D, 7.0D, 7.3D, 7.5D, 7.8D, 8.0D, 8.4D, 8.7D, 9.0D, 9.4D, 9.6D, 9.8D, 10.0D
		};

		private static void AdjustHue(ColorMatrix cm, float value)
		{
			// Converts degrees to radians; the matrix rotates colors around the grey axis,
			// weighting channels by the lumR, lumG and lumB factors.
			value *= 0.017453292f;
			float cosVal = (float)Math.Cos(value);
			float sinVal = (float)Math.Sin(value);
			float lumR = 0.213f;
			float lumG = 0.715f;
			float lumB = 0.072f;
			float[] mat = new float[]
			{
				lumR + cosVal * (1 - lumR) + sinVal * (-lumR), lumG + cosVal * (-lumG) + sinVal * (-lumG), lumB + cosVal * (-lumB) + sinVal * (1 - lumB), 0, 0, 
				lumR + cosVal * (-lumR) + sinVal * 0.143f, lumG + cosVal * (1 - lumG) + sinVal * 0.14f, lumB + cosVal * (-lumB) + sinVal * (-0.283f), 0, 0, 
				lumR + cosVal * (-lumR) + sinVal * (-(1 - lumR)), lumG + cosVal * (-lumG) + sinVal * lumG, lumB + cosVal * (1 - lumB) + sinVal * lumB, 0, 0, 
				0, 0, 0, 1, 0, 
			};
			cm.PostConcat(new ColorMatrix(mat));
		}

		private static void AdjustBrightness(ColorMatrix cm, float value)
		{
			value = AndroidDrawCanvasPainter.CleanValue(value, 100);
			if (value == 0)
			{
				return;
			}
			// Adds the clamped value as a constant offset to red, green and blue, leaving alpha
			// alone; e.g. 20 lifts every channel by 20.
			float[] mat = new float[]
			{ 1, 0, 0, 0, value, 0, 1, 0, 0, value, 0, 0, 1, 0, value, 0, 0, 0, 1, 0 };
			cm.PostConcat(new ColorMatrix(mat));
		}

		private static void AdjustContrast(ColorMatrix cm, int value)
		{
			// Clamping to [-100, 100] means a positive value is used directly as a deltaIndex
			// position.
			value = (int)AndroidDrawCanvasPainter.CleanValue(value, 100);
			if (value == 0)
			{
				return;
			}
			float x;
			if (value < 0)
			{
				// Negative contrast shrinks the scale linearly: -50 gives x = 63.5, a scale of 0.5
				// and an offset of 0.5 * (127 - 63.5) = 31.75.
				x = 127 + value / 100.0F * 127;
			}
			else
			{
				x = value % 1;
				if (x == 0)
				{
					x = (float)deltaIndex[value];
				}
				else
				{
					x = (float)deltaIndex[value] * (1 - x) + (float)deltaIndex[(value + 1)] * x;
				}
				// Positive contrast gives x = entry * 127 + 127, so the scale is 1 + entry and the
				// offset 0.5 * (127 - x) turns negative.
				x = x * 127 + 127;
			}
			float[] mat = new float[]
			{ x / 127.0F, 0, 0, 0, 0.5F * (127 - x), 0, x / 127.0F, 0, 0, 0.5F * (127.0F - x), 0, 0, x / 127.0F, 0, 0.5F * (127.0F - x), 0, 0, 0, 1, 0 };
			cm.PostConcat(new ColorMatrix(mat));
		}

		private static void AdjustSaturation(ColorMatrix cm, float value)
		{
			value = AndroidDrawCanvasPainter.CleanValue(value, 100);
			if (value == 0)
			{
				return;
			}
			// Positive values raise x up to 4 and negative ones lower it to 0; at x = 0 each
			// output channel is the same weighted sum, giving a grey image, and at x = 1 the
			// matrix is the identity.
			float x = 1 + ((value > 0) ? 3 * value / 100.0F : value / 100.0F);
			float lumR = 0.3086F;
			float lumG = 0.6094F;
			float lumB = 0.0820F;
			float[] mat = new float[]
			{
				lumR * (1 - x) + x, lumG * (1 - x), lumB * (1 - x), 0, 0, 
				lumR * (1 - x), lumG * (1 - x) + x, lumB * (1 - x), 0, 0, 
				lumR * (1 - x), lumG * (1 - x), lumB * (1 - x) + x, 0, 0, 
				0, 0, 0, 1, 0
			};
			cm.PostConcat(new ColorMatrix(mat));
		}

		public AndroidDrawCanvasPainter() : base(PaintFlags.AntiAlias | PaintFlags.FilterBitmap | PaintFlags.Dither)
		{
			// Defaults are opaque red, round joins and caps, a 32-pixel stroke, the Paint blend
			// mode and stroke-only drawing.
			Color = Android.Graphics.Color.Red;
			StrokeJoin = Join.Round;
			StrokeCap = Cap.Round;
			StrokeMiter = 1.0f;
			StrokeWidth = 32.0f;
			this.blendMode = BlendMode.Paint;
			this.SetStyle(Android.Graphics.Paint.Style.Stroke);
		}

		SelectedColor IDrawCanvasPainter.StrokeColor
		{
			get { return strokeColor; }
			set
			{
				// An equal color is not reassigned, which also avoids fetching the texture shader
				// again.
				if (this.strokeColor == value)
				{
					return;
				}
				this.strokeColor = value;
				if (TextureManager.Instance.HasColor(this.strokeColor.ColorIndex))
				{
					// A plain color clears any texture shader so the solid color is what gets
					// drawn.
					this.SetShader(null);
					this.Color = new Android.Graphics.Color(this.strokeColor.Color.Red, this.strokeColor.Color.Green, this.strokeColor.Color.Blue, this.strokeColor.Color.Alpha);
				}
				else
				{
					BitmapShader shader = TextureManager.Instance.GetFullImage<BitmapShader>(this.strokeColor);
					this.SetShader(shader);
					// With a texture shader the Paint color becomes opaque white, replacing any
					// earlier solid color and its alpha.
					this.Color = Android.Graphics.Color.White;
				}
			}
		}

		SelectedColor IDrawCanvasPainter.FillColor
		{
			get { return fillColor; }
			set
			{
				if (this.fillColor == value)
				{
					return;
				}
				this.fillColor = value;
				// Mirrors StrokeColor and writes the same Paint color and shader, so assigning a
				// fill replaces the current stroke color.
				if (TextureManager.Instance.HasColor(this.fillColor.ColorIndex))
				{
					this.SetShader(null);
					this.Color = new Android.Graphics.Color(this.fillColor.Color.Red, this.fillColor.Color.Green, this.fillColor.Color.Blue, this.fillColor.Color.Alpha);
				}
				else
				{
					BitmapShader shader = TextureManager.Instance.GetFullImage<BitmapShader>(this.fillColor);
					this.SetShader(shader);
					this.Color = Android.Graphics.Color.White;
				}
			}
		}

		LineJoin IDrawCanvasPainter.LineJoin
		{
			get
			{
				if (this.StrokeJoin == Join.Bevel)
				{
					return LineJoin.Bevel;
				}
				else if (this.StrokeJoin == Join.Miter)
				{
					return LineJoin.Miter;
				}
				// Any other Paint join reads back as Round, matching the setter's fallback.
				return LineJoin.Round;
			}
			set
			{
				if (value == LineJoin.Bevel)
				{
					this.StrokeJoin = Join.Bevel;
				}
				else if (value == LineJoin.Miter)
				{
					this.StrokeJoin = Join.Miter;
				}
				else
				{
					this.StrokeJoin = Join.Round;
				}
			}
		}

		public LineCap LineCap
		{
			get
			{
				if (this.StrokeCap == Cap.Butt)
				{
					return LineCap.Butt;
				}
				else if (this.StrokeCap == Cap.Square)
				{
					return LineCap.Square;
				}
				return LineCap.Round;
			}
			set
			{
				if (value == LineCap.Butt)
				{
					this.StrokeCap = Cap.Butt;
				}
				else if (value == LineCap.Square)
				{
					this.StrokeCap = Cap.Square;
				}
				else
				{
					this.StrokeCap = Cap.Round;
				}
			}
		}

		float IDrawCanvasPainter.MiterLimit
		{
			get { return this.StrokeMiter; }
			set { this.StrokeMiter = value; }
		}

		bool IDrawCanvasPainter.AntiAlias
		{
			get { return this.AntiAlias; }
			set { this.AntiAlias = value; }
		}

		BlendMode IDrawCanvasPainter.BlendMode
		{
			get { return blendMode; }
			set
			{
				this.blendMode = value;
                // The color filter is dropped on every blend change, so a filter set earlier does
                // not survive switching modes.
                this.SetColorFilter(null);
                switch (this.blendMode)
				{
                    case BlendMode.Source:
                        this.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Src));
                        break;

                    case BlendMode.Clear:
                        this.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Clear));
                        break;

                    case BlendMode.Destination:
                        this.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Dst));
                        break;

                    case BlendMode.Multiply:
                        this.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.Multiply));
                        break;

                    case BlendMode.SourceIn:
                        this.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcIn));
                        break;

                    case BlendMode.SourceAtop:
                        this.SetXfermode(new PorterDuffXfermode(PorterDuff.Mode.SrcAtop));
                        break;

                    // BlendMode.Paint and any mode not listed remove the xfermode, so the Paint
                    // falls back to ordinary source-over drawing.
                    default:
                        this.SetXfermode(null);
                        break;
				}
			}
		}

		LineDrawMode IDrawCanvasPainter.LineDrawMode
		{
			get
			{
				if (this.GetStyle() == Style.Fill)
				{
					return LineDrawMode.Fill;
				}
				else if (this.GetStyle() == Style.FillAndStroke)
				{
					return LineDrawMode.FillAndStroke;
				}
				return LineDrawMode.Stroke;
			}
			set
			{
				if (value == LineDrawMode.Fill)
				{
					this.SetStyle(Style.Fill);
				}
				else if (value == LineDrawMode.FillAndStroke)
				{
					this.SetStyle(Style.FillAndStroke);
				}
				else
				{
					this.SetStyle(Style.Stroke);
				}
			}
		}

		float IDrawCanvasPainter.Opacity
		{
			get { return this.Alpha / 255.0f; }
			// Maps 0..1 opacity to the 0..255 Paint alpha with truncation, e.g. 0.5 gives 127,
			// which reads back as about 0.498; assigning a color later replaces this alpha.
			set { this.Alpha = (int)(value * 255.0f); }
		}
	}
}
