/*
 * Empty common base for section view models, adding nothing to ViewModelBase.
 */
using ValviTec.Core.ViewModel;

namespace FP.Core.ViewModel.SectionsViewModel
{
    public class SectionViewModelBase : ViewModelBase
    {
    }
}
