/*
 * Enumerates the screen types, and IScreen.screenType returns one of these values, so each kind of
 * screen needs a member here.
 */
namespace Assets.Code.Screens.enums
{
    public enum ScreensEnum
    {
        Start,
        CarSelect,
        LevelSelect,
        WorldSelect,
        WorldUnlock,
        CarUnlock,
        NoAds,
        Play,
        LevelFinished,
        Loading,
        ParentalGate,
        Settings,
        Lottery,
        Currency,
        PonyCustomize,
        AdvancedLevelInfo,
        BuyBox,
        BuyCoins,
        DailyReward,
        FinishedAllLevels,
        MoreGames,
        Garage
    }
}
