using System;

/// <summary>
/// The economy's formulas. A room's base is 2.5^index; income = base × level × 2^stars (a star per
/// 100 levels, at most 5); one level costs 4 × base × 1.04^(level-1); unlocking costs 100 × base.
/// </summary>
public static class DALVEREX_FormulaSystem
{
    public const int MAX_LEVEL = 500;

    public static double RoomBase(int globalRoomIndex)
    {
        return Math.Pow(2.5, globalRoomIndex);
    }

    public static int GetStar(int level)
    {
        return Math.Min(Math.Max(level, 0) / 100, 5);
    }

    public static double RoomIncome(int globalRoomIndex, int level)
    {
        return level <= 0 ? 0 : RoomBase(globalRoomIndex) * level * Math.Pow(2, GetStar(level));
    }

    /// <summary>Price of the levels from level to level + count.</summary>
    public static double UpgradePrice(int globalRoomIndex, int level, int count)
    {
        double first = 4 * RoomBase(globalRoomIndex) * Math.Pow(1.04, level - 1);
        return first * (Math.Pow(1.04, count) - 1) / 0.04;
    }

    /// <summary>A star-tier level (99 → 100, ...) costs five single levels.</summary>
    public static double PromotePrice(int globalRoomIndex, int level)
    {
        return 5 * UpgradePrice(globalRoomIndex, level, 1);
    }

    public static double UnlockPrice(int globalRoomIndex)
    {
        return 100 * RoomBase(globalRoomIndex);
    }

    /// <summary>Prisoners held by a room: (index + 1) × (level + 10 × stars); 0 while locked.</summary>
    public static double ResetSystemGeneratorTotalPrisoner(int globalRoomIndex, int level)
    {
        return level <= 0 ? 0 : (globalRoomIndex + 1) * (double)(level + 10 * GetStar(level));
    }
}
