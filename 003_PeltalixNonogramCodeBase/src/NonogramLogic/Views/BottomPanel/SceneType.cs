namespace Peltalix.Nonogram.CodeBase.NonogramLogic.Views.BottomPanel
{
    /// <summary>
    /// Scenes by build index.
    /// </summary>
    public enum SceneType
    {
        MainMenu = 0
    }
}
