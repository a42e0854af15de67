namespace GartetixX.CoreDataHelper
{
    /// <summary>
    /// Which control a fold panel shows.
    /// </summary>
    public enum FoldPanelControlType
    {
        NoneVisible
    }
}
