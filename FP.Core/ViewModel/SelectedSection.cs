/*
 * Declares two values naming the selected section: the artwork section or the gallery section.
 */
namespace FP.Core.ViewModel
{
    public enum SelectedSection
    {
        ArtworkSection,
        GallerySection
    }
}
