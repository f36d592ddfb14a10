namespace FP.Core.ViewModel.SectionsViewModel
{
    /// <summary>
    /// Represents a gallery section view model
    /// </summary>
    public class GallerySectionViewModel : SectionViewModelBase
    {
    }
}
