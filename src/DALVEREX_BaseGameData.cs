/// <summary>
/// The game-data enums. Missions are defined in code (Mission), so ConditionType's order is free.
/// </summary>
public class DALVEREX_BaseGameData
{
    public enum ConditionType
    {
        ACTIVE_BOOST, ACTIVE_BOOST_GUARDIAN, BUILD_CITY, BUILD_HOUSE, COIN_VELOCITY, COLLECT_HAPPY_COIN,
        COLLECT_MINE_COIN, EQUIP_GUARDIAN, FEED_PRISONER, FIGHT_BOSS, FIGHT_MONSTER, GUARDIAN_LEVEL,
        HELP_GUARDIAN, KILL_MONSTER, RECRUIT, RESET_MINE, UNLOCK_BARRIER, UNLOCK_MINE, UNLOCK_ROOM, UPGRADE_ROOM
    }

    public enum MissionType { MAIN, DAILY }

    public enum TypeReward { COIN, CASH, MEDAL }

    /// <summary>Ad placements with a daily cap; stored as ints in remote_config.json.</summary>
    public enum TypeADSPosition { TRY_DOG = 0, TRY_GUN = 1, BOOST = 2 }
}
