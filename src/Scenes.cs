/// <summary>
/// The game's scenes; each value's name is the scene's name, as the scene loader and the offers
/// pass it on with ToString().
/// </summary>
public enum Scenes
{
    None,
    MainMenu,
    MainScene,
    LevelSelectScene,
    RunnerTutorial,
    FinalBattle,
    FinalBattleTutorial,
    Shop,
    RateMeScene,
    PurchaseMeNew,
    HomeADSBox
}
