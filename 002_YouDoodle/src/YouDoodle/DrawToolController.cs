/*
 * Keeps the draw-tool button's image in step with the active tool and opens the tool settings
 * screen. ShowDrawToolSettings pushes a DrawSettingsView. Dismissing it without cancelling saves
 * the current tool panel; UpdateFromSettings then waits 50 ms before refreshing the project view,
 * the button image and, for the shape brush, its mask. The constructor also hooks the eye dropper
 * so that a picked colour becomes every colour setting.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
	public class DrawToolController
	{
		/// <summary>
		/// Maps each tool to the drawable resource for its button icon, and ImageSelection and
		/// Scissors share an icon. A tool missing from this table makes GetToolBitmap throw
		/// KeyNotFoundException.
		/// </summary>
		private static readonly Dictionary<DrawTool, int> toolToBitmap = new Dictionary<DrawTool, int>
		{
			{ DrawTool.DrawBrush, Resource.Drawable.tool_brush },
			{ DrawTool.DrawBrushSmudge, Resource.Drawable.tool_smudge },
			{ DrawTool.DrawBrushBlend, Resource.Drawable.tool_blend },
			{ DrawTool.EyeDropper, Resource.Drawable.tool_eyedropper },
			{ DrawTool.DrawCircle, Resource.Drawable.tool_circle },
			{ DrawTool.DrawRuler, Resource.Drawable.tool_ruler },
			{ DrawTool.DrawTriangle, Resource.Drawable.tool_triangle },
			{ DrawTool.Eraser, Resource.Drawable.tool_eraser },
			{ DrawTool.FloodFill, Resource.Drawable.tool_floodfill },
			{ DrawTool.DrawLine, Resource.Drawable.tool_line },
			{ DrawTool.DrawRectangle, Resource.Drawable.tool_rectangle },
			{ DrawTool.DrawShapeBrush, Resource.Drawable.tool_shape_brush },
			{ DrawTool.DrawText, Resource.Drawable.tool_text },
			{ DrawTool.ImageSelection, Resource.Drawable.tool_selection },
			{ DrawTool.Scissors, Resource.Drawable.tool_selection },
			{ DrawTool.AirBrush, Resource.Drawable.theme_light_air_brush },
			{ DrawTool.CalligraphyPen, Resource.Drawable.theme_light_calligraphy_pen },
			{ DrawTool.Recolor, Resource.Drawable.theme_light_recolor },
			{ DrawTool.CloneStamp, Resource.Drawable.theme_light_clone_stamp },
			{ DrawTool.SprayPaint, Resource.Drawable.theme_light_spray },
			{ DrawTool.Chalk, Resource.Drawable.theme_light_chalk }
		};

		private AndroidProjectView projectView;
		private ImageButton drawToolButton;
		
		private void ApplySettings(DrawSettingsView v)
		{
			v.CurrentToolSettingsView.SaveToSettings();
            UpdateFromSettings();
        }

        private Bitmap GetToolBitmap(DrawTool tool)
        {
            // The resource is decoded again on each call, since nothing here caches the result.
            return BitmapFactory.DecodeResource(projectView.Resources, toolToBitmap[tool]);
        }

        private void CloseView(DrawSettingsView v, bool cancel)
		{
			if (!cancel)
			{
				ApplySettings(v);
			}
			UIUtility.PopView(v);
		}

		private void UpdateToolButtonColor(BaseDrawTool drawTool)
		{
			Bitmap colorBitmap = TextureManager.Instance.GetThumbnailImage<Bitmap>(drawTool.Color, false);
			Bitmap toolBitmap = GetToolBitmap(drawTool.DrawToolType);
			// Builds a 128x88 button image: the colour thumbnail is stretched over the whole image
			// and the tool icon is drawn on top of it.
			Bitmap bitmap = Bitmap.CreateBitmap(128, 88, Bitmap.Config.Argb8888);
            Canvas c = new Canvas(bitmap);
            int padding = 2;
            // With padding 2 the margin is (128-88)/2 - 2 - 2 = 16, so the icon fills x 16..112
            // and y 2..86, centred horizontally.
            int leftMargin = ((bitmap.Width - bitmap.Height) / 2) - padding - padding;
            c.DrawBitmap(colorBitmap, new Rect(0, 0, colorBitmap.Width, colorBitmap.Height), new Rect(0, 0, bitmap.Width, bitmap.Height), null);
            c.DrawBitmap(toolBitmap, new Rect(0, 0, toolBitmap.Width, toolBitmap.Height), new Rect(leftMargin, padding, bitmap.Width - leftMargin, bitmap.Height - padding), null);
            drawToolButton.SetImageBitmap(bitmap);
		}

		private void UpdateFromSettingsAfterDelay()
		{
			projectView.UpdateFromSettings();
			BaseDrawTool t = projectView.DrawView.DrawManager.DrawTool;
			UpdateToolButtonColor(t);
			// After settings reload, the shape brush takes its mask from the shape brush settings
			// view.
			if (t.DrawToolType == DrawTool.DrawShapeBrush)
			{
				(t as ShapeBrushDrawTool).Mask = ShapeBrushSettingsView.GetFullMask();
			}
        }
		
        public DrawToolController(ImageButton drawToolButton, AndroidProjectView project)
		{
			this.drawToolButton = drawToolButton;
			projectView = project;
			var eyeDropper = project.DrawManager.GetTool<EyeDropperDrawTool>(DrawTool.EyeDropper);
            eyeDropper.ColorChanged += (t, oldColor, newColor) =>
            {
                // Colour changes are copied only while the eye dropper is the active tool.
                if (project.DrawManager.DrawTool == eyeDropper)
                {
                    Settings.Instance.SetAllColors(project.DrawManager.DrawTool.Color);
                    UpdateToolButtonColor(project.DrawManager.DrawTool);
                }
            };
        }

		public void ShowDrawToolSettings()
		{
			var v = new DrawSettingsView(projectView.Context);
			v.DrawManager = projectView.DrawManager;
			UIUtility.PushView(v);
			// Cancel skips saving, but the view is popped either way.
			v.Dismissed = (modalView, cancel) => { CloseView(v, cancel); };
		}
		
		public void UpdateFromSettings()
		{
            // Uses the same 50 ms delay as the settings panels' LoadFromSettings.
            UIUtility.RunOnUIThreadWithDelay(50, () => { UpdateFromSettingsAfterDelay(); });
		}
	}
}
