/*
 * Checks that Utils.levelByExp agrees with the bar limits from minimaExperiencia and
 * maximaExperiencia. Also checks that Utils.OnPossessionChange reports a change of possession
 * exactly once, reading the attacking team and possession time of a MatchManager built in the
 * test.
 */
using UnityEngine;
using Xunit;

public class UtilsTests
{
	[Fact]
	public void LevelByExpMatchesTheBarLimits()
	{
		Assert.Equal(1, Utils.levelByExp(0));
		Assert.Equal(1, Utils.levelByExp(99));
		Assert.Equal(2, Utils.levelByExp(100));
		Assert.Equal(2, Utils.levelByExp(299));
		Assert.Equal(3, Utils.levelByExp(300));
		// Any experience past the top bar stays at Stats.maxLevel.
		Assert.Equal(Stats.maxLevel, Utils.levelByExp(10000000));
		// Every exp below the top level lies inside its level's bar: min <= exp < max.
		for (int exp = 0; exp < Utils.minimaExperiencia(Stats.maxLevel); exp += 7)
		{
			int level = Utils.levelByExp(exp);
			// The upper bound is max - 1 because a bar's max already belongs to the next level.
			Assert.InRange(exp, Utils.minimaExperiencia(level), Utils.maximaExperiencia(level) - 1);
		}
	}

	[Fact]
	public void PossessionChangeIsSeenOnce()
	{
		MatchManager match = new GameObject("match").AddComponent<MatchManager>();
		BasketTeam cpu = new BasketTeam(1, 1, 0), human = new BasketTeam(2, 2, 1);
		match.m_attackingTeam = cpu;
		match.posesionTime = 15000;
		// The first call only records the current state, so its result is ignored.
		Utils.OnPossessionChange();
		Assert.False(Utils.OnPossessionChange());
		match.posesionTime = 12000;
		// The clock running down under the same team is not a change.
		Assert.False(Utils.OnPossessionChange());
		match.m_attackingTeam = human;
		Assert.True(Utils.OnPossessionChange());
		Assert.False(Utils.OnPossessionChange());
		// Lost and won back between two calls: the restarted clock tells.
		match.m_attackingTeam = cpu;
		Utils.OnPossessionChange();
		match.posesionTime = 5000;
		Assert.False(Utils.OnPossessionChange());
		match.posesionTime = 15000;
		// The time rising again with the same team counts as a new possession.
		Assert.True(Utils.OnPossessionChange());
		Assert.False(Utils.OnPossessionChange());
	}
}
