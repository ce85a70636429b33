using System.Collections.Generic;

using Android.Graphics;
using Android.OS;
using Android.Views;

namespace DigitalRubyShared
{
    /// <summary>
    /// Feeds Android touch events to gesture recognizers
    /// </summary>
    public static class GestureRecognizerExtension
    {
        static GestureRecognizerExtension()
        {
            // hold and tap times run on the clock of the main looper, which also runs the delayed checks
            GestureRecognizer.Clock = SystemClock.UptimeMillis;
        }

        /// <summary>
        /// Example: pointer 0 is at local x 100 with RawX 500, scale is 2, and pointer 1 is at
        /// local x 200. Pointer 1's screen x is 250 + 200 - 100 = 350.
        /// </summary>
        private static GestureTouch CreateTouch(MotionEvent e, int index, float scale)
        {
            // the raw (screen) position is known for the first pointer only; the others keep their offset from it.
            // Screen positions are divided by the view scale, so their changes are in the units of the view.
            float x = e.GetX(index);
            float y = e.GetY(index);
            return new GestureTouch(e.GetPointerId(index), x, y, (e.RawX / scale) + x - e.GetX(0), (e.RawY / scale) + y - e.GetY(0));
        }

        /// <summary>
        /// A negative delay posts nothing. After each tick the timer is posted again only while the
        /// gesture asks for a positive delay, so a zero delay runs once.
        /// </summary>
        private static void PostTimer(View view, GestureRecognizer gesture)
        {
            int delay = gesture.TimerDelayMilliseconds;
            if (delay >= 0)
            {
                // The callback runs on the view's message queue, the same looper whose uptime
                // clock the gestures read.
                view.PostDelayed(() =>
                {
                    gesture.ProcessTimer();
                    if (gesture.TimerDelayMilliseconds > 0)
                    {
                        PostTimer(view, gesture);
                    }
                }, delay);
            }
        }

        private static void SetAnchor(View view, GestureRecognizer gesture)
        {
            // one touch rotate and scale handles turn around the center of the view that holds them
            OneTouchRotateGestureRecognizer rotate = gesture as OneTouchRotateGestureRecognizer;
            OneTouchScaleGestureRecognizer scale = gesture as OneTouchScaleGestureRecognizer;
            if (rotate == null && scale == null)
            {
                return;
            }
            View parent = view.Parent as View;
            // The anchor is in view coordinates. Example: parent width 400 and view left 50 give x
            // = 200 - 50 = 150.
            float x = (parent == null ? view.Width * 0.5f : (parent.Width * 0.5f) - view.Left);
            float y = (parent == null ? view.Height * 0.5f : (parent.Height * 0.5f) - view.Top);
            if (rotate != null)
            {
                rotate.AnchorX = x;
                rotate.AnchorY = y;
            }
            else
            {
                scale.AnchorX = x;
                scale.AnchorY = y;
            }
        }

        public static void ProcessMotionEvent(this View view, GestureRecognizer gesture, MotionEvent e)
        {
            // The cast to Rect selects the overload with a rect. Without it, null could not be
            // told apart from a gesture in the params array.
            ProcessMotionEvent(view, e, (Rect)null, gesture);
        }

        public static void ProcessMotionEvent(this View view, MotionEvent e, params GestureRecognizer[] gestures)
        {
            ProcessMotionEvent(view, e, null, gestures);
        }

        /// <summary>
        /// Feed a touch event to gestures
        /// </summary>
        /// <param name="view">View that received the event, in whose coordinates the touches are</param>
        /// <param name="e">Event</param>
        /// <param name="rect">Touches going down inside this rect (view coordinates) keep the parents (scroll views) from taking the touches, or null</param>
        /// <param name="gestures">Gestures</param>
        public static void ProcessMotionEvent(this View view, MotionEvent e, Rect rect, params GestureRecognizer[] gestures)
        {
            MotionEventActions action = e.ActionMasked;
            bool down = (action == MotionEventActions.Down || action == MotionEventActions.PointerDown);
            bool up = (action == MotionEventActions.Up || action == MotionEventActions.PointerUp);
            // Hover, outside and other actions are dropped before any gesture sees them.
            if (!down && !up && action != MotionEventActions.Move && action != MotionEventActions.Cancel)
            {
                return;
            }
            // Only the pointer going down is tested against rect. Once requested, parents stop
            // intercepting for the rest of the gesture.
            if (down && rect != null && view.Parent != null && rect.Contains((int)e.GetX(e.ActionIndex), (int)e.GetY(e.ActionIndex)))
            {
                view.Parent.RequestDisallowInterceptTouchEvent(true);
            }
            foreach (GestureRecognizer gesture in gestures)
            {
                // A non-positive view scale is treated as 1, so CreateTouch never divides by zero
                // or a negative value.
                float scale = (gesture.PlatformSpecificViewScale > 0.0f ? gesture.PlatformSpecificViewScale : 1.0f);
                List<GestureTouch> touches = new List<GestureTouch>();
                // Down and up events carry only the pointer that changed. Move and cancel events
                // carry every pointer.
                if (down || up)
                {
                    touches.Add(CreateTouch(e, e.ActionIndex, scale));
                }
                else
                {
                    for (int i = 0; i < e.PointerCount; i++)
                    {
                        touches.Add(CreateTouch(e, i, scale));
                    }
                }
                if (down)
                {
                    // The anchor is set before began, so the gesture starts from the view's
                    // current size and position.
                    SetAnchor(view, gesture);
                    gesture.ProcessTouchesBegan(touches);
                    // The timer is posted after the gesture has handled the touch, so the delay it
                    // reads reflects the new state.
                    PostTimer(view, gesture);
                }
                else if (up)
                {
                    gesture.ProcessTouchesEnded(touches);
                    PostTimer(view, gesture);
                }
                else if (action == MotionEventActions.Move)
                {
                    gesture.ProcessTouchesMoved(touches);
                }
                else
                {
                    gesture.ProcessTouchesCancelled(touches);
                }
            }
        }
    }
}
