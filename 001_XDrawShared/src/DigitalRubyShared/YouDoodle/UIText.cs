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

        /// <summary>
        /// Select all
        /// </summary>
        SelectAll,

        /// <summary>
        /// Error
        /// </summary>
        Error,

        /// <summary>
        /// Error, file not found
        /// </summary>
        ErrorFileNotFound,

        /// <summary>
        /// Error, insufficient storage
        /// </summary>
        ErrorInsufficientStorage,

        /// <summary>
        /// Error, malformed JSON
        /// </summary>
        ErrorMalformedJSON,

        /// <summary>
        /// Settings
        /// </summary>
        Settings,

        /// <summary>
        /// Debug
        /// </summary>
        Debug,

        /// <summary>
        /// No text, same as null
        /// </summary>
        None = Null
    }
}
