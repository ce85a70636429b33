namespace DigitalRubyShared.YouDoodle
{
    /// <summary>
    /// User interface text identifiers
    /// </summary>
    public enum UIText
    {
        /// <summary>
        /// No text
        /// </summary>
        Null = 0,

        /// <summary>
        /// Clone stamp ready
        /// </summary>
        CloneStampReady,

        /// <summary>
        /// Cut
        /// </summary>
        Cut,

        /// <summary>
        /// Copy
        /// </summary>
        Copy,

        /// <summary>
        /// Paste
        /// </summary>
        Paste,

        /// <summary>
        /// Save
        /// </summary>
        Save,

        /// <summary>
        /// Undo
        /// </summary>
        Undo,

        /// <summary>
        /// Reset
        /// </summary>
        Reset,

        /// <summary>
        /// Important
        /// </summary>
        Important,

        /// <summary>
        /// Draw tools work on the foreground only
        /// </summary>
        DrawToolsWorkOnTheForegroundOnly,

        SelectAll,
        Error,
        ErrorFileNotFound,
        ErrorInsufficientStorage,
        ErrorMalformedJSON,
        Settings,
        Debug,
        None = Null
    }
}
