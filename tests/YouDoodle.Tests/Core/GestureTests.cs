/*
 * Gesture recognizer tests that feed recognizers hand-made touches and read back their states and
 * values. Down, Move and Up hand the same single touch to each recognizer in the order given, and
 * Logged records every Updated call as "name:state", so the log shows which recognizer reported
 * and in what order. Time comes only from a fake clock that each test advances by hand before
 * calling ProcessTimer. With UnitMultiplier at 100, a ThresholdUnits of 0.25 means 25 pixels.
 */
using System;
using System.Collections.Generic;
using DigitalRubyShared;
using Xunit;

namespace YouDoodle.Tests.Core
{
    /// <summary>
    /// Puts the gesture tests in their own collection with parallel runs turned off, since they
    /// change static clock and unit settings.
    /// </summary>
    [CollectionDefinition("Gestures", DisableParallelization = true)]
    public class GestureCollection { }

    /// <summary>
    /// The gesture rules the drawing, zooming and slider jobs rest on. 1 unit = 100 pixels here.
    /// </summary>
    [Collection("Gestures")]
    public class GestureTests : IDisposable
    {
        /// <summary>
        /// Saved so Dispose can put back the static clock this class replaces.
        /// </summary>
        private readonly Func<long> oldClock = GestureRecognizer.Clock;
        private readonly List<string> log = new List<string>();
        /// <summary>
        /// Fake time in milliseconds; recognizers see it only through the Clock lambda below.
        /// </summary>
        private long now = 1000;

        public GestureTests()
        {
            DeviceInfo.UnitMultiplier = 100;
            GestureRecognizer.Clock = () => now;
        }

        public void Dispose()
        {
            GestureRecognizer.Clock = oldClock;
        }

        /// <summary>
        /// Every Updated call adds one entry, so a recognizer that never reports leaves nothing in
        /// the log.
        /// </summary>
        private T Logged<T>(T gesture, string name) where T : GestureRecognizer
        {
            gesture.Updated += (g, touches) => log.Add(name + ":" + g.State);
            return gesture;
        }

        private static GestureTouch[] At(int id, float x, float y)
        {
            return new GestureTouch[] { new GestureTouch(id, x, y, x, y) };
        }

        private static void Down(int id, float x, float y, params GestureRecognizer[] gestures)
        {
            // Each recognizer handles the touch in turn, in argument order.
            foreach (GestureRecognizer g in gestures) { g.ProcessTouchesBegan(At(id, x, y)); }
        }

        private static void Move(int id, float x, float y, params GestureRecognizer[] gestures)
        {
            foreach (GestureRecognizer g in gestures) { g.ProcessTouchesMoved(At(id, x, y)); }
        }

        private static void Up(int id, float x, float y, params GestureRecognizer[] gestures)
        {
            foreach (GestureRecognizer g in gestures) { g.ProcessTouchesEnded(At(id, x, y)); }
        }

        [Fact]
        public void TapOnLiftButMoveTurnsIntoPan()
        {
            TapGestureRecognizer tap = Logged(new TapGestureRecognizer(), "tap");
            PanGestureRecognizer pan = Logged(new PanGestureRecognizer { ThresholdUnits = 0.25f }, "pan");

            Down(0, 10, 10, tap, pan);
            // A 10 pixel move stays under the 25 pixel pan threshold, so the pan does not begin
            // and the tap remains possible.
            Move(0, 20, 10, tap, pan);
            Up(0, 22, 11, tap, pan);
            Assert.Equal(new[] { "tap:Ended" }, log);
            // TapX is where the finger lifted (22), not where it went down (10).
            Assert.Equal(22.0f, tap.TapX);

            log.Clear();
            Down(0, 10, 10, tap, pan);
            // A 40 pixel move passes the threshold: the pan begins, and StartFocusX stays at the
            // touch-down point.
            Move(0, 50, 10, tap, pan);
            Assert.Equal(GestureRecognizerState.Began, pan.State);
            Assert.Equal(10.0f, pan.StartFocusX);
            Assert.Equal(1, GestureRecognizer.NumberOfGesturesInProgress());
            Move(0, 60, 15, tap, pan);
            // The first Executing delta counts from the start point, 60 - 10 = 50, not from 50
            // where the pan began.
            Assert.Equal(50.0f, pan.DeltaX);
            Move(0, 70, 15, tap, pan);
            // Later deltas count from the previous move: 70 - 60 = 10, with y unchanged at 15.
            Assert.Equal(10.0f, pan.DeltaX);
            Assert.Equal(0.0f, pan.DeltaY);
            Up(0, 70, 15, tap, pan);
            Assert.Equal(new[] { "pan:Began", "pan:Executing", "pan:Executing", "pan:Ended" }, log);
            Assert.Equal(0, GestureRecognizer.NumberOfGesturesInProgress());
        }

        [Fact]
        public void LongPressBeginsAfterItsDelayAndPanCancelsIt()
        {
            LongPressGestureRecognizer press = Logged(new LongPressGestureRecognizer(), "press");
            PanGestureRecognizer pan = Logged(new PanGestureRecognizer { ThresholdUnits = 0.25f }, "pan");

            Down(0, 10, 10, press, pan);
            now += 300;
            press.ProcessTimer();
            // 300 ms is not enough: no Began yet, and the test fixes TimerDelayMilliseconds at 200
            // at this point.
            Assert.Empty(log);
            Assert.Equal(200, press.TimerDelayMilliseconds);
            now += 200;
            press.ProcessTimer();
            // Once the press has begun, this 70 pixel move reports press Executing and nothing
            // from the pan.
            Move(0, 80, 10, press, pan);
            Up(0, 80, 10, press, pan);
            Assert.Equal(new[] { "press:Began", "press:Executing", "press:Ended" }, log);

            log.Clear();
            Down(0, 10, 10, press, pan);
            // Moving past the pan threshold before the delay runs out starts the pan, and the
            // press never begins even after 1000 more ms.
            Move(0, 80, 10, press, pan);
            now += 1000;
            press.ProcessTimer();
            Up(0, 80, 10, press, pan);
            Assert.Equal(new[] { "pan:Began", "pan:Ended" }, log);
        }

        [Fact]
        public void TwoTouchesScaleAndRotateWhileOneTouchPanFails()
        {
            PanGestureRecognizer draw = Logged(new PanGestureRecognizer(), "draw");
            ScaleGestureRecognizer scale = new ScaleGestureRecognizer();
            RotateGestureRecognizer rotate = new RotateGestureRecognizer();
            // Lets scale and rotate run at the same time; without it only one of the two would
            // run.
            scale.AllowSimultaneousExecution(rotate);

            Down(0, 0, 0, draw, scale, rotate);
            // Two touches 100 pixels apart; the one-touch draw pan must stay silent all through
            // the test.
            Down(1, 100, 0, draw, scale, rotate);
            Move(1, 200, 0, draw, scale, rotate);
            Assert.Equal(GestureRecognizerState.Began, scale.State);
            // Distance went from 100 to 300, so the multiplier is 300 / 100 = 3.
            Move(1, 300, 0, draw, scale, rotate);
            // the first update includes the pinch that began the gesture
            Assert.Equal(3.0f, scale.ScaleMultiplier, 3);
            Move(1, 450, 0, draw, scale, rotate);
            // Later updates are relative to the previous move: 450 / 300 = 1.5.
            Assert.Equal(1.5f, scale.ScaleMultiplier, 3);
            // A 45 pixel sideways move starts rotation while scaling goes on.
            Move(1, 450, 45, draw, scale, rotate);
            Assert.Equal(GestureRecognizerState.Began, rotate.State);
            Assert.Equal(GestureRecognizerState.Executing, scale.State);
            Move(1, 0, 450, draw, scale, rotate);
            // Like the first scale update, this counts from the angle at (450,0), 0 degrees, to
            // (0,450), 90 degrees.
            Assert.Equal(90.0f, rotate.RotationDegreesDelta, 3);
            Move(1, -450, 0, draw, scale, rotate);
            // From 90 to 180 degrees is another 90; the distance stays 450, so the scale is 1.
            Assert.Equal(90.0f, rotate.RotationDegreesDelta, 3);
            Assert.Equal(1.0f, scale.ScaleMultiplier, 3);
            Up(1, -450, 0, draw, scale, rotate);
            Assert.Equal(GestureRecognizerState.Ended, rotate.State);
            Up(0, 0, 0, draw, scale, rotate);
            // Scale returns to Possible only after the last touch lifts.
            Assert.Equal(GestureRecognizerState.Possible, scale.State);
            Assert.Empty(log);
        }

        [Fact]
        public void TapThatRequiresDoubleTapToFailWaitsForIt()
        {
            TapGestureRecognizer tap = Logged(new TapGestureRecognizer(), "tap");
            TapGestureRecognizer doubleTap = Logged(new TapGestureRecognizer { NumberOfTapsRequired = 2 }, "double");
            // The single tap must now wait until the double tap has failed before it can end.
            tap.RequireGestureRecognizerToFail = doubleTap;

            Down(0, 10, 10, tap, doubleTap);
            Up(0, 10, 10, tap, doubleTap);
            Assert.Empty(log);
            // The tap has been recognised but is held in EndPending, unreported.
            Assert.Equal(GestureRecognizerState.EndPending, tap.State);
            now += 400;
            // After 400 ms the double tap times out and fails, which lets the pending tap report
            // Ended.
            doubleTap.ProcessTimer();
            Assert.Equal(new[] { "tap:Ended" }, log);

            log.Clear();
            Down(0, 10, 10, tap, doubleTap);
            Up(0, 10, 10, tap, doubleTap);
            now += 200;
            Down(0, 12, 10, tap, doubleTap);
            // A second tap 200 ms later and 2 pixels away completes the double tap, and the single
            // tap is reset to Possible without reporting.
            Up(0, 12, 10, tap, doubleTap);
            Assert.Equal(new[] { "double:Ended" }, log);
            Assert.Equal(GestureRecognizerState.Possible, tap.State);

            log.Clear();
            Down(0, 10, 10, doubleTap);
            Up(0, 10, 10, doubleTap);
            // With 400 ms between the taps the pair no longer counts as a double tap, so nothing
            // is logged.
            now += 400;
            Down(0, 10, 10, doubleTap);
            Up(0, 10, 10, doubleTap);
            Assert.Empty(log);
        }
    }
}
