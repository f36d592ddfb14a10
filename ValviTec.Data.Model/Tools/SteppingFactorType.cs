namespace ValviTec.Data.Model.Tools
{
    /// <summary>
    /// Selects which adjustment step applies: the normal or the large factor.
    /// </summary>
    public enum SteppingFactorType
    {
        Normal,
        Large
    }
}
