namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Selects which adjustment step applies: the small or the large factor.
    /// </summary>
    public enum SteppingFactorType
    {
        Small,
        Large
    }
}
