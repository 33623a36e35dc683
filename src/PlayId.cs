/// <summary>
/// Holds the string ids of the game's achievements and of the leaderboards named for the rogue,
/// knight and mage as constants. Callers can then pass them by name to UnlockAchievement and
/// AddScoreToLeaderboard in GooglePlayManager instead of repeating literals. Achievement ids begin
/// with achievement_ and leaderboard ids with leaderboard_, and the string values are what
/// Social.ReportProgress and Social.ReportScore receive, so a value must match the id registered
/// with the games service for the report to land.
/// </summary>
public static class PlayId
{
    public const string achievement_is_it_christmas_yet = "ACHIEVEMENT_ID_IS_IT_CHRISTMAS_YET";
    public const string achievement_calculated_risk = "ACHIEVEMENT_ID_CALCULATED_RISK";
    public const string achievement_pet_tooth = "ACHIEVEMENT_ID_PET_TOOTH";
    public const string leaderboard_rogue_highscores = "LEADERBOARD_ID_ROGUE_HIGHSCORES";
    public const string leaderboard_knight_highscores = "LEADERBOARD_ID_KNIGHT_HIGHSCORES";
    public const string achievement_owo_whats_this = "ACHIEVEMENT_ID_OWO_WHATS_THIS";
    public const string achievement_gotta_swipe_swipe_swipe = "ACHIEVEMENT_ID_GOTTA_SWIPE_SWIPE_SWIPE";
    public const string achievement_explooooosion = "ACHIEVEMENT_ID_EXPLOOOOOSION";
    public const string achievement_im_blue = "ACHIEVEMENT_ID_IM_BLUE";
    public const string achievement_system_overload = "ACHIEVEMENT_ID_SYSTEM_OVERLOAD";
    public const string leaderboard_mage_highscores = "LEADERBOARD_ID_MAGE_HIGHSCORES";
    public const string achievement_vampire_hunter = "ACHIEVEMENT_ID_VAMPIRE_HUNTER";
    public const string achievement_icebreaker = "ACHIEVEMENT_ID_ICEBREAKER";
    public const string achievement_shape_changer = "ACHIEVEMENT_ID_SHAPE_CHANGER";
    public const string achievement_im_not_done_yet = "ACHIEVEMENT_ID_IM_NOT_DONE_YET";
    public const string achievement_are_you_even_trying = "ACHIEVEMENT_ID_ARE_YOU_EVEN_TRYING";
    public const string achievement_takoyaki = "ACHIEVEMENT_ID_TAKOYAKI";
    public const string achievement_goin_shopin = "ACHIEVEMENT_ID_GOIN_SHOPIN";
    public const string achievement_vampirism = "ACHIEVEMENT_ID_VAMPIRISM";
    public const string achievement_sunrise = "ACHIEVEMENT_ID_SUNRISE";
    public const string achievement_let_there_be_light = "ACHIEVEMENT_ID_LET_THERE_BE_LIGHT";
    public const string achievement_full_potential = "ACHIEVEMENT_ID_FULL_POTENTIAL";
    public const string achievement_relic_collector = "ACHIEVEMENT_ID_RELIC_COLLECTOR";
}
