namespace DigitalRubyShared
{
    /// <summary>
    /// One touch as the platform reports it
    /// </summary>
    public struct GestureTouch
    {
        private readonly bool valid;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Platform id of the touch, the same from its start to its end</param>
        /// <param name="x">X in view coordinates</param>
        /// <param name="y">Y in view coordinates</param>
        /// <param name="screenX">X on the screen</param>
        /// <param name="screenY">Y on the screen</param>
        public GestureTouch(int id, float x, float y, float screenX, float screenY)
        {
            Id = id;
            X = x;
            Y = y;
            ScreenX = screenX;
            ScreenY = screenY;
            valid = true;
        }

        /// <summary>
        /// False for default(GestureTouch)
        /// </summary>
        /// <returns>True if this is a real touch</returns>
        public bool IsValid()
        {
            return valid;
        }

        public int Id { get; private set; }
        public float X { get; private set; }
        public float Y { get; private set; }
        public float ScreenX { get; private set; }
        public float ScreenY { get; private set; }
    }
}
