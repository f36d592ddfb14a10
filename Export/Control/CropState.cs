namespace Export.Control
{
    /// <summary>
    /// Represents the current state of the crop window
    /// </summary>
    public enum CropState
    {
        /// <summary>
        /// Cropper is idle
        /// </summary>
        Idle = 0,
        /// <summary>
        /// Cropping session has been completed
        /// </summary>
        Cropped = 1,
        /// <summary>
        /// Cropping has started
        /// </summary>
        Cropping = 2,
        /// <summary>
        /// Previewing the cropped image
        /// </summary>
        Previewing = 3
    }
}
