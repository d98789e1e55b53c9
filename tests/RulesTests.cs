/*
 * Checks the formula and card rules directly, without a scene. Room income, upgrade price and
 * prisoner count are compared at neighbouring levels and rooms. Guardian stats are compared at
 * neighbouring levels and one star apart. Star ranges and ability counts are checked for each
 * rarity over many random draws. F aliases the formula system and T the manager type.
 */
using System.Collections.Generic;
using Xunit;
using F = DALVEREX_FormulaSystem;
using T = ManagerData.TYPE;

public class RulesTests
{
    static readonly T[] Types = { T.COMMON, T.RARE, T.EPIC };

    [Fact]
    public void IncomePricesAndPrisonersGrowWithLevelAndRoom()
    {
        for (int room = 0; room < Constant.TOTAL_ROOM; room++)
        {
            // Each step compares level with level + 1, so levels 1 to MAX_LEVEL are all covered.
            for (int level = 1; level < F.MAX_LEVEL; level++)
            {
                Assert.True(F.RoomIncome(room, level + 1) > F.RoomIncome(room, level));
                Assert.True(F.UpgradePrice(room, level + 1, 1) > F.UpgradePrice(room, level, 1));
                Assert.True(F.ResetSystemGeneratorTotalPrisoner(room, level + 1) > F.ResetSystemGeneratorTotalPrisoner(room, level));
            }
            // A third argument of 10 must cost more than 1 at the same room and level.
            Assert.True(F.UpgradePrice(room, 1, 10) > F.UpgradePrice(room, 1, 1));
            Assert.True(F.PromotePrice(room, 99) > F.UpgradePrice(room, 99, 1));
            if (room > 0)
            {
                Assert.True(F.UnlockPrice(room) > F.UnlockPrice(room - 1));
                Assert.True(F.RoomIncome(room, 1) > F.RoomIncome(room - 1, 1));
            }
        }
    }

    [Fact]
    public void GuardianHpControlAndExpNeedGrowWithLevelAndStar()
    {
        foreach (T type in Types)
        {
            for (int n = 0; n < 20; n++)
            {
                ManagerData m = new ManagerData(type, 0);
                // The random base stats are copied and only manage is raised by one, so any gain
                // comes from manage alone.
                ManagerData higher = new ManagerData(type, 0) { healthBase = m.healthBase, controlBase = m.controlBase, manage = m.manage + 1 };
                Assert.True(higher.GetHealth() > m.GetHealth() && higher.GetControl() > m.GetControl());
                for (int level = 1; level < m.GetMaxLevel(); level++)
                {
                    m.level = level;
                    int hp = m.GetHealth(), control = m.GetControl(), exp = m.GetExpNextLevel();
                    m.level = level + 1;
                    Assert.True(m.GetHealth() > hp && m.GetControl() > control && m.GetExpNextLevel() > exp);
                }
            }
        }
    }

    [Fact]
    public void CardStarsAndAbilitiesFollowTheRarity()
    {
        // Each row holds the minimum and maximum stars for COMMON, RARE and EPIC in turn.
        // GenerateData with 9 gives the maximum and with 1 the minimum.
        int[][] stars = { new[] { 1, 2 }, new[] { 2, 4 }, new[] { 4, 5 } };
        for (int t = 0; t < 3; t++)
        {
            Assert.Equal(stars[t][1], CardSetting.GenerateData(Types[t], 9).star);
            Assert.Equal(stars[t][0], CardSetting.GenerateData(Types[t], 1).star);
            HashSet<int> seen = new HashSet<int>();
            for (int n = 0; n < 300; n++)
            {
                ManagerData m = new ManagerData(Types[t], 0);
                Assert.InRange(m.manage, stars[t][0], stars[t][1]);
                seen.Add(m.manage);
                // The number of abilities equals the rarity index: 0 for common, 1 for rare and 2
                // distinct ones for epic. Rare and epic also need a positive abilityRate.
                int abilities = (m.abilityType != ManagerData.TYPE_ABILITY.NONE ? 1 : 0) + (m.abilityType1 != ManagerData.TYPE_ABILITY.NONE ? 1 : 0);
                Assert.Equal(t, abilities);
                Assert.True(t < 2 || m.abilityType != m.abilityType1);
                Assert.True(t < 1 || m.abilityRate > 0);
            }
            // Across 300 draws, every star value in the range must appear at least once. For rare,
            // that is 2, 3 and 4, so 3 values.
            Assert.Equal(stars[t][1] - stars[t][0] + 1, seen.Count);
        }
    }
}
