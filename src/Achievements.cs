/*
 * Wraps the Unity Social API for achievements. Callers unlock an achievement by enum value, which
 * sends an analytics event and then reports full progress for the matching platform ID string.
 * ShowUi opens the platform's own achievements screen.
 */
using UnityEngine;

public static class Achievements
{
    /// <summary>
    /// Every member needs its own case in AchievementTypeToString, because an unmapped member makes
    /// that method throw and so breaks UnlockAchievement for it.
    /// </summary>
    public enum AchievementType
    {
        SmallCollector,
        Collector,
        MassiveCollector,
        Water,
        Earth,
        Fire,
        Air,
        IronPickaxe,
        SilverPickaxe,
        GoldPickaxe,
        TreasureHunter,
        BigWhoop,
        Drums,
        Bat,
        SecretOfTheSnake,
        SecretOfTheLibrary,
        SecretOfTheEmeralds,
        DrunkenSniper,
        Sniper,
        KingOfDarts,
        KingOfMoles,
        KingOfFish,
        Fisherman,
        MasterFisherman,
        FinishLine,
        NoHints,
        FriendShip,
        HappyAtLast,
        Koolooloo,
        MagicMap,
        TheCastle,
        TheCaveOfSnakes,
        TheBottomOfTheAbyss,
        TheHangingGardens,
        ThePirateShip,
        TheUnderworld,
        TheWhiteLight,
        Memory,
        Rainbow,
        Rooster,
        TrueLove
    }

    public static void ShowUi()
    {
        Social.ShowAchievementsUI();
    }

    public static void UnlockAchievement(AchievementType achievementType)
    {
        // The event name is built from the enum member name, so unlocking Fire sends
        // "Social:UnlockAchievement:Fire". It goes out before the report and does not depend on
        // whether the report succeeds.
        Analytics.SendEvent("Social:UnlockAchievement:" + achievementType.ToString());

        // Progress 100 marks the achievement fully complete in one call. The callback ignores the
        // success flag, so this method returns without waiting for or checking the result.
        Social.ReportProgress(AchievementTypeToString(achievementType), 100, success =>
        {
        }
        );
    }

    /// <summary>
    /// Translates an enum member into the identifier string passed to Social.ReportProgress. Each
    /// mapping is written out by hand, so renaming an enum member does not change its ID.
    /// </summary>
    private static string AchievementTypeToString(AchievementType achievementType)
    {
        switch (achievementType)
        {
            case AchievementType.SmallCollector: return "ACHIEVEMENT_ID_SMALL_COLLECTOR";
            case AchievementType.Collector: return "ACHIEVEMENT_ID_COLLECTOR";
            case AchievementType.MassiveCollector: return "ACHIEVEMENT_ID_MASSIVE_COLLECTOR";
            case AchievementType.Water: return "ACHIEVEMENT_ID_WATER";
            case AchievementType.Earth: return "ACHIEVEMENT_ID_EARTH";
            case AchievementType.Fire: return "ACHIEVEMENT_ID_FIRE";
            case AchievementType.Air: return "ACHIEVEMENT_ID_AIR";
            case AchievementType.IronPickaxe: return "ACHIEVEMENT_ID_IRON_PICKAXE";
            case AchievementType.SilverPickaxe: return "ACHIEVEMENT_ID_SILVER_PICKAXE";
            case AchievementType.GoldPickaxe: return "ACHIEVEMENT_ID_GOLD_PICKAXE";
            case AchievementType.TreasureHunter: return "ACHIEVEMENT_ID_TREASURE_HUNTER";
            case AchievementType.BigWhoop: return "ACHIEVEMENT_ID_BIG_WHOOP";
            case AchievementType.Drums: return "ACHIEVEMENT_ID_DRUMS";
            case AchievementType.Bat: return "ACHIEVEMENT_ID_BAT";
            case AchievementType.SecretOfTheSnake: return "ACHIEVEMENT_ID_SECRET_OF_THE_SNAKE";
            case AchievementType.SecretOfTheLibrary: return "ACHIEVEMENT_ID_SECRET_OF_THE_LIBRARY";
            case AchievementType.SecretOfTheEmeralds: return "ACHIEVEMENT_ID_SECRET_OF_THE_EMERALDS";
            case AchievementType.DrunkenSniper: return "ACHIEVEMENT_ID_DRUNKEN_SNIPER";
            case AchievementType.Sniper: return "ACHIEVEMENT_ID_SNIPER";
            case AchievementType.KingOfDarts: return "ACHIEVEMENT_ID_KING_OF_DARTS";
            case AchievementType.KingOfMoles: return "ACHIEVEMENT_ID_KING_OF_MOLES";
            case AchievementType.KingOfFish: return "ACHIEVEMENT_ID_KING_OF_FISH";
            case AchievementType.Fisherman: return "ACHIEVEMENT_ID_FISHERMAN";
            case AchievementType.MasterFisherman: return "ACHIEVEMENT_ID_MASTER_FISHERMAN";
            case AchievementType.FinishLine: return "ACHIEVEMENT_ID_FINISH_LINE";
            case AchievementType.NoHints: return "ACHIEVEMENT_ID_NO_HINTS";
            case AchievementType.FriendShip: return "ACHIEVEMENT_ID_FRIENDSHIP";
            case AchievementType.HappyAtLast: return "ACHIEVEMENT_ID_HAPPY_AT_LAST";
            case AchievementType.Koolooloo: return "ACHIEVEMENT_ID_KOOLOOLOO";
            case AchievementType.MagicMap: return "ACHIEVEMENT_ID_MAGIC_MAP";
            case AchievementType.TheCastle: return "ACHIEVEMENT_ID_THE_CASTLE";
            case AchievementType.TheCaveOfSnakes: return "ACHIEVEMENT_ID_THE_CAVE_OF_SNAKES";
            case AchievementType.TheBottomOfTheAbyss: return "ACHIEVEMENT_ID_THE_BOTTOM_OF_THE_ABYSS";
            case AchievementType.TheHangingGardens: return "ACHIEVEMENT_ID_THE_HANGING_GARDENS";
            case AchievementType.ThePirateShip: return "ACHIEVEMENT_ID_THE_PIRATE_SHIP";
            case AchievementType.TheUnderworld: return "ACHIEVEMENT_ID_THE_UNDERWORLD";
            case AchievementType.TheWhiteLight: return "ACHIEVEMENT_ID_THE_WHITE_LIGHT";
            case AchievementType.Memory: return "ACHIEVEMENT_ID_MEMORY";
            case AchievementType.Rainbow: return "ACHIEVEMENT_ID_RAINBOW";
            case AchievementType.Rooster: return "ACHIEVEMENT_ID_ROOSTER";
            case AchievementType.TrueLove: return "ACHIEVEMENT_ID_TRUE_LOVE";

            default:
                // Only an AchievementType value without a case reaches this branch, for example an
                // integer cast to the enum outside its named members.
                throw new System.Exception("Unknown achievement type! " + achievementType.ToString());
        }
    }
}
