/*
 * Adapts the shared drawing code's UI requests to Android. It resolves UIText keys to string
 * resources for toasts, alerts and menus. It adds and removes circle overlay views on the project
 * view and drives one circular preview view shared by all instances. It also pastes a clipboard
 * image into an insert controller and passes color sampling to the project view. The constructor
 * must run before ShowPreview or HidePreview, because it creates the static preview view those
 * methods use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using Android.Views;
using Android.Net;
using Android.Provider;

using DigitalRubyShared;
using DigitalRubyShared.YouDoodle;

namespace com.digitalruby.youdoodle
{
    public class AndroidDrawManagerUI : IDrawManagerUI
    {
        /// <summary>
        /// Maps each shared UIText key to an Android string resource id. A key with no entry is
        /// silently skipped by ShowToast and ShowAlert, but makes ShowMenu throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<UIText, Int32> textToString = new Dictionary<UIText, int>
        {
            { UIText.Copy, Resource.String.DrawText_Copy },
            { UIText.Paste, Resource.String.DrawText_Paste },
            { UIText.SelectAll, Resource.String.DrawText_SelectAll },
            { UIText.Error, Resource.String.DrawText_Error },
            { UIText.ErrorFileNotFound, Resource.String.DrawText_ErrorFileNotFound },
            { UIText.ErrorInsufficientStorage, Resource.String.DrawText_ErrorInsufficientStorage },
            { UIText.ErrorMalformedJSON, Resource.String.DrawText_ErrorMalformedJSON },
            { UIText.Settings, Resource.String.DrawText_Settings },
            { UIText.Debug, Resource.String.DrawText_Debug },
            { UIText.Cut, Resource.String.Cut },
            { UIText.Save, Resource.String.Save },
            { UIText.Important, Resource.String.Important },
            { UIText.CloneStampReady, Resource.String.Text_CloneStampReady },
            { UIText.DrawToolsWorkOnTheForegroundOnly, Resource.String.Text_DrawToolsWorkOnTheForegroundOnly }
        };
        /// <summary>
        /// Static, so one preview view is reused across instances. The constructor rebuilds it only
        /// when it is missing or attached to a different root view.
        /// </summary>
        private static AndroidPreviewView previewView;

        private AppState inputs;
        private ViewGroup rootView;

        public AndroidDrawManagerUI(AppState inputs, ViewGroup rootView)
        {
            this.inputs = inputs;
            this.rootView = rootView;

            // Reusing a view whose parent is another root would leave the preview in a layout that
            // is no longer shown, so a new view is added to this root instead.
            if (AndroidDrawManagerUI.previewView == null || AndroidDrawManagerUI.previewView.Parent != this.rootView)
            {
                AndroidDrawManagerUI.previewView = new AndroidPreviewView(inputs.Activity);
                this.rootView.AddView(AndroidDrawManagerUI.previewView);
                AndroidDrawManagerUI.previewView.Visibility = ViewStates.Gone;
                // The preview is a square whose side is 20% of the smaller screen dimension; for
                // example, 1080 px gives 216 px.
                AndroidDrawManagerUI.previewView.LayoutParameters.Width = (Int32)(DeviceInfo.ScreenMinDimensionPx * 0.2f);
                AndroidDrawManagerUI.previewView.LayoutParameters.Height = AndroidDrawManagerUI.previewView.LayoutParameters.Width;
                // Margins are only set when the root supplied FrameLayout params. The view sits 4
                // points in from the left and top, converted to pixels.
                if (AndroidDrawManagerUI.previewView.LayoutParameters is FrameLayout.LayoutParams)
                {
                    (AndroidDrawManagerUI.previewView.LayoutParameters as FrameLayout.LayoutParams).LeftMargin = (Int32)UIUtility.PointsToPixels(4.0f);
                    (AndroidDrawManagerUI.previewView.LayoutParameters as FrameLayout.LayoutParams).TopMargin = (AndroidDrawManagerUI.previewView.LayoutParameters as FrameLayout.LayoutParams).LeftMargin;
                }
            }
            // The project view is rebound even when the preview view is reused, so it renders the
            // current project.
            AndroidDrawManagerUI.previewView.ProjectView = inputs.ProjectView;
        }

        /// <summary>
        /// Shows nothing if the text has no resource. The gravity defaults to bottom-centered, and
        /// only Center and Top override it.
        /// </summary>
        public void ShowToast(UIText text, ToastPosition position, ToastDuration duration)
        {
            Int32 s;
            if (textToString.TryGetValue(text, out s))
            {
                string val = inputs.Activity.Resources.GetString(s);
                ToastLength len = (duration == ToastDuration.Short ? ToastLength.Short : ToastLength.Long);
                Toast t = Toast.MakeText(inputs.Activity, val, len);
                GravityFlags flags = GravityFlags.Bottom | GravityFlags.CenterHorizontal;
                switch (position)
                {
                    case ToastPosition.Center: flags = GravityFlags.Center; break;
                    case ToastPosition.Top: flags = GravityFlags.Top | GravityFlags.CenterHorizontal; break;
                }
                t.SetGravity(flags, 0, 0);
                t.Show();
            }
        }

        public void ShowAlert(UIText title, UIText text)
        {
            // The ids stay 0 only when their key is None, and those are never passed to GetString.
            Int32 stringId = 0, textId = 0;
            // None means "omit this part" and becomes a null string. Any other key without a
            // resource suppresses the whole alert.
            if (title == UIText.None || textToString.TryGetValue(title, out stringId))
            {
                if (text == UIText.None || textToString.TryGetValue(text, out textId))
                {
                    string titleString = (title == UIText.None ? null : inputs.Activity.Resources.GetString(stringId));
                    string textString = (text == UIText.None ? null : inputs.Activity.Resources.GetString(textId));
                    UIUtility.ShowAlert(titleString, textString);
                }
            }
        }

        /// <summary>
        /// Creates and adds a new CircleView when no handle is passed; otherwise it reuses the
        /// passed view. The bounds form a square centered on (x, y) with a side of 2×radius: x=100,
        /// y=50, radius=20 gives left 80, top 30, right 120, bottom 70. The radius is used as
        /// given, while the stroke width is converted from points to pixels. The returned view is
        /// the handle to pass back to ShowCircle or HideCircle.
        /// </summary>
        public object ShowCircle(object circle, float x, float y, float radius, float strokeWidth, DigitalRubyShared.Color outerColor, DigitalRubyShared.Color innerColor)
        {
            CircleView v = circle as CircleView;
            if (circle == null)
            {
                v = new CircleView(inputs.Activity);
                v.FillColor = Android.Graphics.Color.Transparent;
                inputs.ProjectView.AddView(v);
            }
            v.Left = (int)(x - radius);
            v.Top = (int)(y - radius);
            v.Right = (int)(x + radius);
            v.Bottom = (int)(y + radius);
            v.Radius = v.MaxRadius = radius;
            v.StrokeWidth = UIUtility.PointsToPixels(strokeWidth);
            v.StrokeColorOuter = new Android.Graphics.Color(outerColor.Red, outerColor.Green, outerColor.Blue, outerColor.Alpha);
            v.StrokeColorInner = new Android.Graphics.Color(innerColor.Red, innerColor.Green, innerColor.Blue, innerColor.Alpha);
            // Keeps the circle above the project view's other children, then re-lays it out with
            // the new bounds.
            v.BringToFront();
            v.RequestLayout();
            return v;
        }

        /// <summary>
        /// Every option must have an entry in textToString. The strings keep the order of the
        /// options.
        /// </summary>
        public void ShowMenu(Action<Int32> action, float x, float y, params UIText[] options)
        {
            List<String> strings = new List<string>();
            foreach (UIText o in options)
            {
                strings.Add(inputs.Activity.Resources.GetString(textToString[o]));
            }
            UIUtility.ShowOptions(null, action, strings.ToArray());
        }

        public void HideCircle(object circle)
        {
            // A null handle or one that is not a CircleView is ignored.
            CircleView v = circle as CircleView;
            if (v != null)
            {
                var p = v.Parent as ViewGroup;
                p.RemoveView(v);
            }
        }

        public void ShowPreview(float x, float y)
        {
            // Made visible before drawing, then rendered at (x, y) through
            // AndroidPreviewView.UpdatePreview.
            previewView.Visibility = ViewStates.Visible;
            previewView.UpdatePreview(x, y);
        }

        public void HidePreview()
        {
            // Wiped to transparent before hiding, so the next ShowPreview does not briefly show
            // the last frame.
            previewView.Clear();
            previewView.Visibility = ViewStates.Gone;
        }

        public void Paste()
        {
            ClipboardManager clipboard = UIUtility.Activity.GetSystemService(Context.ClipboardService) as ClipboardManager;
            // Only the first clip item's URI is used. A clip that yields no URI, such as plain
            // text, ends the paste without doing anything.
            Android.Net.Uri uri = clipboard.PrimaryClip?.GetItemAt(0).Uri;
            if (uri == null)
            {
                return;
            }
            // Decodes the image through the content resolver and starts an InsertImageController
            // with that bitmap.
            Bitmap img = MediaStore.Images.Media.GetBitmap(inputs.Activity.ContentResolver, uri);
            BaseInsertController.StartControllerWithImage<InsertImageController>(inputs, img);
        }

        public bool GetColorAtPoint(int x, int y, out DigitalRubyShared.Color c)
        {
            return inputs.ProjectView.GetColorAtPoint(x, y, out c);
        }
    }
}
