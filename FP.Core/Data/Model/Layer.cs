using System.Windows.Ink;

namespace FP.Data.Model
{
    /// <summary>
    /// A named layer of the drawing; its strokes start empty.
    /// </summary>
    public class Layer
    {
        private readonly StrokeCollection _strokes = new StrokeCollection();

        public string Name { get; set; }

        public StrokeCollection Strokes
        {
            get { return _strokes; }
        }
    }
}
