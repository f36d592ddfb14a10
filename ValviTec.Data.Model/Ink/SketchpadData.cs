/*
 * Holds the canvas settings that the selected tool sets and the view binds to: editing mode, ink
 * attributes, eraser tip and zoom transform. Each setter raises PropertyChanged with its own name,
 * whether or not the value changed.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;

namespace ValviTec.Data.Model.Ink
{
    /// <summary>
    /// The sketchpad settings that the selected tool drives and the view follows. It starts in ink
    /// mode, since the brush is selected first.
    /// </summary>
    public class SketchpadData : INotifyPropertyChanged
    {
        private InkCanvasEditingMode _editingMode = InkCanvasEditingMode.Ink;
        private DrawingAttributes _drawingAttributes = new DrawingAttributes();
        /// <summary>
        /// Null until a tool assigns a tip.
        /// </summary>
        private StylusShape _eraserShape;
        /// <summary>
        /// A scale of 1 by 1 shows the sketchpad at its natural size.
        /// </summary>
        private ScaleTransform _sketchpadScaleTransform = new ScaleTransform(1, 1);

        public InkCanvasEditingMode EditingMode
        {
            get { return _editingMode; }
            set
            {
                _editingMode = value;
                OnPropertyChanged("EditingMode");
            }
        }

        public DrawingAttributes DrawingAttributes
        {
            get { return _drawingAttributes; }
            set
            {
                _drawingAttributes = value;
                // Only replacing the DrawingAttributes object raises this event. Changing a
                // property of the current object does not raise it here.
                OnPropertyChanged("DrawingAttributes");
            }
        }

        public StylusShape EraserShape
        {
            get { return _eraserShape; }
            set
            {
                _eraserShape = value;
                // MainWindow copies this value to the canvas when it sees this property name.
                OnPropertyChanged("EraserShape");
            }
        }

        public ScaleTransform SketchpadScaleTransform
        {
            get { return _sketchpadScaleTransform; }
            set
            {
                _sketchpadScaleTransform = value;
                OnPropertyChanged("SketchpadScaleTransform");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
