namespace FileManager
{
    /// <summary>
    /// Enumerates the available formats to save to.
    /// </summary>
    public enum SaveFormat
    {
        /// <summary>
        /// Ink Serialized Format, native to Windows Tablet PC.
        /// </summary>
        Isf,
    }
}
