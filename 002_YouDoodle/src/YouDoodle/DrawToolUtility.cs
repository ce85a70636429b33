/*
 * Holds fixed lookup tables that link each drawing tool to its toolbar button id, its settings
 * layout, its settings controller type and its caption string. DrawSettingsView uses them to turn
 * a tapped button into a tool and then build that tool's panel. All four tables cover the same 14
 * tools, so any tool returned by GetDrawToolFromId can be looked up in the others.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public static class DrawToolUtility
    {
        /// <summary>
        /// Maps toolbar button ids to tools. GetButtonFromDrawTool also searches it in reverse.
        /// </summary>
        private static readonly Dictionary<int, DrawTool> idToDrawTool = new Dictionary<int, DrawTool>
        {
            { Resource.Id.Pencil, DrawTool.PencilBrush },
            { Resource.Id.Eraser, DrawTool.Eraser },
            { Resource.Id.Eyedropper, DrawTool.Eyedropper },
            { Resource.Id.Fill, DrawTool.ColorFill },
            { Resource.Id.Scissors, DrawTool.Scissors },
            { Resource.Id.AirBrush, DrawTool.AirBrush },
            { Resource.Id.ShapePencil, DrawTool.ShapeBrush },
            { Resource.Id.CalligraphyPen, DrawTool.CalligraphyPen },
            { Resource.Id.Smudge, DrawTool.Smudge },
            { Resource.Id.Blur, DrawTool.Blur },
            { Resource.Id.CloneStamp, DrawTool.CloneStamp },
            { Resource.Id.Recolor, DrawTool.Recolor },
            { Resource.Id.SprayPaint, DrawTool.SprayPaint },
            { Resource.Id.Chalk, DrawTool.Chalk }
        };

        /// <summary>
        /// Gives the layout resource that is inflated into each tool's settings controller.
        /// </summary>
        private static readonly Dictionary<DrawTool, int> drawToolToLayout = new Dictionary<DrawTool, int>
        {
            { DrawTool.PencilBrush, Resource.Layout.brushsettingsview },
            { DrawTool.Eraser, Resource.Layout.erasersettingsview },
            { DrawTool.Eyedropper, Resource.Layout.eyedroppersettingsview },
            { DrawTool.ColorFill, Resource.Layout.floodfillsettingsview },
            { DrawTool.Scissors, Resource.Layout.scissorssettingsview },
            { DrawTool.AirBrush, Resource.Layout.airbrushsettingsview },
            { DrawTool.ShapeBrush, Resource.Layout.shapesettingsview },
            { DrawTool.CalligraphyPen, Resource.Layout.calligraphypensettingsview },
            { DrawTool.Smudge, Resource.Layout.smudgesettingsview },
            { DrawTool.Blur, Resource.Layout.blursettingsview },
            { DrawTool.CloneStamp, Resource.Layout.clonestampsettingsview },
            { DrawTool.Recolor, Resource.Layout.recoloractionsettingsview },
            { DrawTool.SprayPaint, Resource.Layout.sprayaerosettingsview },
            { DrawTool.Chalk, Resource.Layout.chalksettingsview }
        };

        /// <summary>
        /// Gives the controller types, which are created by reflection with a Context argument.
        /// </summary>
        private static readonly Dictionary<DrawTool, Type> drawToolToController = new Dictionary<DrawTool, Type>
        {
            { DrawTool.PencilBrush, typeof(BrushSettingsView) },
            { DrawTool.Eraser, typeof(EraserSettingsView) },
            { DrawTool.Eyedropper, typeof(EyeDropperSettingsView) },
            { DrawTool.ColorFill, typeof(FloodFillSettingsView) },
            { DrawTool.Scissors, typeof(ScissorsSettingsView) },
            { DrawTool.AirBrush, typeof(AirBrushSettingsView) },
            { DrawTool.ShapeBrush, typeof(ShapeBrushSettingsView) },
            { DrawTool.CalligraphyPen, typeof(CalligraphyPenSettingsView) },
            { DrawTool.Smudge, typeof(SmudgeSettingsView) },
            { DrawTool.Blur, typeof(BlurSettingsView) },
            { DrawTool.CloneStamp, typeof(CloneStampSettingsView) },
            { DrawTool.Recolor, typeof(RecolorSettingsView) },
            { DrawTool.SprayPaint, typeof(SprayPaintSettingsView) },
            { DrawTool.Chalk, typeof(ChalkSettingsView) }
        };

        /// <summary>
        /// Gives the caption string resources; the Scissors tool uses the lasso string.
        /// </summary>
        private static readonly Dictionary<DrawTool, int> drawToolToName = new Dictionary<DrawTool, int>
        {
            { DrawTool.PencilBrush, Resource.String.pencil },
            { DrawTool.Eraser, Resource.String.eraser },
            { DrawTool.Eyedropper, Resource.String.eyedropper },
            { DrawTool.ColorFill, Resource.String.fill },
            { DrawTool.Scissors, Resource.String.lasso },
            { DrawTool.AirBrush, Resource.String.airbrush },
            { DrawTool.ShapeBrush, Resource.String.shapebrush },
            { DrawTool.CalligraphyPen, Resource.String.calligraphypen },
            { DrawTool.Smudge, Resource.String.smudge },
            { DrawTool.Blur, Resource.String.blur },
            { DrawTool.CloneStamp, Resource.String.clonestamp },
            { DrawTool.Recolor, Resource.String.recolor },
            { DrawTool.SprayPaint, Resource.String.spraypaint },
            { DrawTool.Chalk, Resource.String.chalk }
        };

        public static DrawTool GetDrawToolFromId(int id)
        {
            // An id that is not in the table throws KeyNotFoundException, so every button that
            // reaches here must be one of the 14 listed.
            return idToDrawTool[id];
        }

        public static int GetLayoutFromDrawTool(DrawTool tool)
        {
            // Like the other direct lookups, this throws for a tool that is not in the table.
            return drawToolToLayout[tool];
        }

        public static Type GetTypeFromDrawTool(DrawTool tool)
        {
            return drawToolToController[tool];
        }

        public static int GetButtonFromDrawTool(DrawTool tool)
        {
            // Finds the button by a linear search of the id table, returning the first id whose
            // tool matches. With 14 entries, the search costs little.
            foreach (KeyValuePair<int, DrawTool> kv in idToDrawTool)
            {
                if (kv.Value == tool)
                {
                    return kv.Key;
                }
            }
            // Returns 0 when no button maps to the tool.
            return 0;
        }

        public static string GetCaptionFromDrawTool(DrawTool tool)
        {
            // Reads the caption through UIUtility.Activity's resources, so that activity must be
            // set before this is called.
            return UIUtility.Activity.Resources.GetString(drawToolToName[tool]);
        }
    }
}
