/// <summary>
/// Achievement kinds, made up of NONE plus five named achievements.
/// </summary>
public enum SocialAchievementType
{
    NONE,
    BASE_RUN,
    KEEP_RUNNING,
    RUN_WILD,
    RUNNER_UP,
    RUN_FOR_YOUR_LIFE
}
