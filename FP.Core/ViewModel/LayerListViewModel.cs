/*
 * Holds the painter's layers as bindable view models and tracks which one is current; each
 * LayerViewModel wraps a Layer model and raises a change notification when that model is replaced.
 */
using System.Collections.ObjectModel;
using ValviTec.Core.ViewModel;
using FP.Data.Model;

namespace FP.Core.ViewModel
{
    public class LayerListViewModel : ViewModelBase
    {
        private readonly ObservableCollection<LayerViewModel> _layers;
        private LayerViewModel _currentLayer;

        public LayerListViewModel()
        {
            _layers = new ObservableCollection<LayerViewModel>();
            // The count is still 0 here, so the single starting layer is named Layer0 and becomes
            // current.
            _layers.Add(new LayerViewModel("Layer" + _layers.Count));
            _currentLayer = _layers[0];
        }

        public ObservableCollection<LayerViewModel> Layers
        {
            get { return _layers; }
        }

        public LayerViewModel CurrentLayer
        {
            get { return _currentLayer; }
            set
            {
                // Null and the already current layer are ignored, so no event is raised for them.
                if (value != null
                    && _currentLayer != value)
                {
                    _currentLayer = value;
                    OnPropertyChanged("CurrentLayer");
                }
            }
        }
    }

    public class LayerViewModel : ViewModelBase
    {
        private Layer _layer;

        public LayerViewModel(string name)
        {
            _layer = new Layer { Name = name };
        }

        public Layer Layer
        {
            get { return _layer; }
            set
            {
                // Assigning the same instance raises nothing.
                if (_layer != value)
                {
                    _layer = value;
                    OnPropertyChanged("Layer");
                }
            }
        }
    }


}
