namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Base of every drawing tool. A tool can be selected while IsEnabled is set, which it is
    /// unless changed.
    /// </summary>
    public abstract class Tool
    {
        private bool _isEnabled = true;

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; }
        }
    }
}
