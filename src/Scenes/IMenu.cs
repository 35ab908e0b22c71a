using OilGame.Scenes;

namespace OilGame.Scenes {
    /// <summary>
    /// A menu's name, its choice labels, the current choice and an animation timer.
    /// </summary>
    public interface IMenu {

        string Name { get; }
        string[] Choices { get; }
        int MenuChoice { get; set; }
        int AnimTime { get; set; }

    }// end interface IMenu
}// end namespace OilGame.Scenes
