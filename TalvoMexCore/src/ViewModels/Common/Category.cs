namespace TalvoMex.Core.ViewModels.Common
{
    /// <summary>
    /// Server ids of categories the app treats specially.
    /// </summary>
    public enum Category
    {
        RHS = 2
    }
}
