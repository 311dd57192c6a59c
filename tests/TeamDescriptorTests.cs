/*
 * Tests teamDescriptor's XML parsers, card deck rules and cloth modifiers. setTable writes each
 * descriptor class's private static m_descriptors field through reflection, so a test can choose
 * exactly which cloths or cards exist. parseTeam installs cloth 5 before parsing Team, and the
 * tests that build on it get a team whose first player already wears that cloth.
 */
using System.Collections.Generic;
using System.Reflection;
using Xunit;

// Parsers, card deck rules and clothes of teamDescriptor. The BBDD tables it looks up (Cartas,
// Ropa) are set straight into the descriptor classes' caches, emptied after each test (loaded from BBDD
// again when next used).
public class TeamDescriptorTests : System.IDisposable
{
	/// <summary>
	/// xUnit calls this after every test on that test's own instance, so a table set by one test
	/// never reaches the next.
	/// </summary>
	public void Dispose()
	{
		setTable<clothDescriptor>(null);
		setTable<cardDescriptor>(null);
	}

	/// <summary>
	/// Player 101 wears cloth 5 in slot 1 with 3 uses and has one talent, while player 102 gives
	/// only a few attributes, so the defaults apply.
	/// </summary>
	const string Team =
		"<equipo id=\"7\" nombre=\"Halcones\" nick=\"Rojos\" nombre_corto=\"HAL\" nick_usuario=\"pepe\" bitoones=\"500\" puntos=\"20\" nivel=\"3\" pwp=\"1530\" camiseta=\"2\" clr1=\"FF0000\" clr21=\"0000FF\">" +
		"<jugador id=\"101\" modelo_id=\"1\" dorsal=\"4\" posicion=\"2\" demarcacion=\"1\" nivel=\"2\" t2=\"60\" t3=\"40\" t1=\"70\" teamwork=\"50\" talento1=\"21\" slot1=\"5\" usos1=\"3\"/>" +
		"<jugador id=\"102\" modelo_id=\"3\" dorsal=\"9\" posicion=\"5\" demarcacion=\"2\" t2=\"55\"/>" +
		"</equipo>";

	static void setTable<T>(Dictionary<int, T> _table)
	{
		// If the field were renamed, GetField would return null and SetValue would throw.
		typeof(T).GetField("m_descriptors", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, _table);
	}

	/// <summary>
	/// The ints are read as triples of property, modifier and value, and any leftover beyond a
	/// multiple of three is dropped; 12 ints give 4 modifiers.
	/// </summary>
	static clothDescriptor cloth(int _id, params int[] _mods)
	{
		clothDescriptor c = new clothDescriptor();
		c.id = _id;
		c.modifiers = new clothDescriptor.Modifier[_mods.Length / 3];
		for (int i = 0; i < c.modifiers.Length; i++)
		{
			c.modifiers[i].property = _mods[i * 3];
			c.modifiers[i].modifier = _mods[i * 3 + 1];
			c.modifiers[i].value = _mods[i * 3 + 2];
		}
		return c;
	}

	static teamDescriptor parseTeam()
	{
		// Cloth 5: +5 to t2 (property 1, modifier 1).
		setTable(new Dictionary<int, clothDescriptor> { { 5, cloth(5, 1, 1, 5) } });
		// The whitespace around the XML checks that the parser accepts a padded body.
		return teamDescriptor.parseDescriptor("  \n" + Team + "\n");
	}

	[Fact]
	public void ParseDescriptorReadsTeamAndPlayersAndAppliesWornClothes()
	{
		teamDescriptor td = parseTeam();
		Assert.Equal(7u, td.id);
		Assert.Equal("HAL", td.shortName);
		Assert.Equal("pepe", td.userNick);
		Assert.Equal(new[] { 500, 20, 3, 1530, 2 }, new[] { td.bitoons, td.duddies, td.level, td.pwp, td.tshirt });
		// The hex colours come out as components from 0 to 1, with FF giving 1 and 00 giving 0.
		Assert.Equal(1f, td.color11.r);
		Assert.Equal(0f, td.color11.g);
		Assert.Equal(1f, td.color21.b);
		Assert.False(td.fake);
		Assert.Equal(2, td.players.Length);
		// Straight after parsing, oldPlayers matches players.
		Assert.Equal(td.players, td.oldPlayers);
		teamDescriptor.playerDescriptor p = td.players[0];
		Assert.Equal(new[] { 101, 1, 4, 1, 1, 2 }, new[] { p.id, p.modelID, p.number, p.position, p.demarcacion, p.level });
		// The basics come in the order t2, t3, t1.
		Assert.Equal(new[] { 60, 40, 70 }, new[] { p.basics[0], p.basics[1], p.basics[2] });
		// 65 is t2's 60 plus 5 from the worn cloth 5, and powers[0] records that added 5.
		Assert.Equal(65, p.values[0]);
		Assert.Equal(5, p.powers[0]);
		Assert.Equal(50, p.values[14]);
		Assert.Equal(new[] { 21, 0, 0 }, p.talents);
		Assert.Equal(5, p.inUse[0]);
		Assert.Equal(3, p.inUseUses[0]);
		Assert.Same(td.players[1], td.getPlayerByID(102));
		Assert.Same(td.players[1], td.getPlayerByDem(1));
		Assert.Same(td.players[1], td.getPlayerByModelID(3));
		// The slot is the player's index in players, and an unknown ID gives -1.
		Assert.Equal(1, td.getSlotByID(102));
		Assert.Equal(-1, td.getSlotByID(999));
	}

	[Theory]
	[InlineData("not xml")]
	[InlineData("<cartas><carta id=\"1\" cantidad=\"1\"/></cartas>")]
	[InlineData("<equipo id=\"x\"/>")]
	[InlineData(null)]
	public void ParseDescriptorRefusesOtherBodies(string _body)
	{
		// Non-XML, a different root element, a non-numeric id and null all give null rather than
		// throwing.
		Assert.Null(teamDescriptor.parseDescriptor(_body));
	}

	[Fact]
	public void ParseCardsInventoryAndStats()
	{
		teamDescriptor td = parseTeam();
		// Setting one used flag shows that parsing the cards resets cardsUsed to all zeros.
		td.cardsUsed[4] = 1;
		teamDescriptor.parseCardsDescriptor("<cartas><carta id=\"3\" cantidad=\"2\"/><carta id=\"8\" cantidad=\"1\"/><mazo slot_q1_1=\"4\" slot_q2_2=\"5\" slot_q4_3=\"6\"/></cartas>", td);
		Assert.Equal(2, td.cards.Count);
		Assert.Equal(3, td.cards[0].id);
		Assert.Equal(2, td.cards[0].count);
		// Slot slot_qN_M lands at index (N-1)*3+(M-1): q1_1 is 0, q2_2 is 4 and q4_3 is 11, making
		// four quarters of three slots each.
		Assert.Equal(new[] { 4, 0, 0, 0, 5, 0, 0, 0, 0, 0, 0, 6 }, td.cardSlots);
		Assert.Equal(new byte[12], td.cardsUsed);

		teamDescriptor.parseInvetoryDescriptor("<armario><ropa id=\"5\" cantidad=\"2\"/><ropa id=\"9\" cantidad=\"1\"/></armario>", td);
		Assert.Equal(2, td.clothes.Count);
		Assert.Equal(9, td.clothes[1].id);

		teamDescriptor.parseStatsDescriptor("<estadisticas><equipo e0=\"12\" e16=\"3\"/><jugador id=\"102\" e0=\"8\" e4=\"4530\"/></estadisticas>", td);
		Assert.Equal(17, td.stats.Length);
		Assert.Equal(12f, td.stats[0]);
		Assert.Equal(3f, td.stats[16]);
		Assert.Equal(4530f, td.players[1].stats[4]);
		// A player with no jugador entry keeps null stats.
		Assert.Null(td.players[0].stats);
	}

	[Fact]
	public void ListParsersLeaveTheTeamAloneOnOtherBodies()
	{
		teamDescriptor td = parseTeam();
		td.addCard(3, 1);
		td.addCloth(5, 1);
		td.cardSlots[0] = 4;
		// Each body has the wrong root, a bad id or no root at all, and every one must leave the
		// cards, slots, clothes and stats set earlier untouched.
		teamDescriptor.parseCardsDescriptor("<armario><ropa id=\"9\" cantidad=\"1\"/></armario>", td);
		teamDescriptor.parseCardsDescriptor("<cartas><carta id=\"x\"/></cartas>", td);
		teamDescriptor.parseInvetoryDescriptor("garbage", td);
		teamDescriptor.parseStatsDescriptor("<equipo e0=\"1\"/>", td);
		Assert.Single(td.cards);
		Assert.Equal(4, td.cardSlots[0]);
		Assert.Single(td.clothes);
		Assert.Equal(5, td.clothes[0].id);
		Assert.Null(td.stats);
	}

	[Fact]
	public void CardSlotsFollowTheDeckRules()
	{
		setTable(new Dictionary<int, cardDescriptor> {
			{ 1, new cardDescriptor { id = 1, type = 0 } },
			{ 2, new cardDescriptor { id = 2, type = 1 } },
			{ 3, new cardDescriptor { id = 3, type = 2 } } });
		// Passing one model ID builds a team with a single player.
		teamDescriptor td = new teamDescriptor(1, 1, UnityEngine.Color.white, UnityEngine.Color.white, UnityEngine.Color.black, new[] { 1 });

		// Slots 0 to 2 are quarter 1 and slot 3 starts quarter 2, since the quarter is the slot
		// index divided by 3.
		Assert.True(td.putCardSlot(1, 0));
		Assert.True(td.putCardSlot(2, 1));
		Assert.False(td.putCardSlot(1, 2));   // twice in quarter 1
		Assert.True(td.putCardSlot(1, 3));    // quarter 2
		Assert.False(td.putCardSlot(3, 2));   // manager card
		Assert.False(td.putCardSlot(99, 2));  // unknown card
		Assert.False(td.putCardSlot(1, 12));
		Assert.Equal(new[] { 1, 2, 0, 1 }, new[] { td.cardSlots[0], td.cardSlots[1], td.cardSlots[2], td.cardSlots[3] });

		// removeCardSlot returns the card ID it took out and returns 0 for an empty slot.
		Assert.Equal(1, td.removeCardSlot(0));
		Assert.Equal(0, td.cardSlots[0]);
		Assert.Equal(0, td.removeCardSlot(0));
		// Putting card 0 clears the slot and counts as success.
		Assert.True(td.putCardSlot(0, 1));
		Assert.Equal(0, td.cardSlots[1]);

		// The card from slot 3 (ID 1) merges with the next two into one entry with a count of 3,
		// and card ID 0 is ignored.
		td.addCard(td.removeCardSlot(3), 1);
		td.addCard(1, 2);
		td.addCard(0, 1);
		Assert.Single(td.cards);
		Assert.Equal(3, td.cards[0].count);
		td.extractCard(1, 2);
		Assert.Equal(1, td.cards[0].count);
		// An entry whose count reaches 0 is removed from cards.
		td.extractCard(1, 1);
		Assert.Empty(td.cards);
	}

	[Fact]
	public void ClothModifiersApplyAndComeOffExactly()
	{
		teamDescriptor td = new teamDescriptor(1, 1, UnityEngine.Color.white, UnityEngine.Color.white, UnityEngine.Color.black, new[] { 1 });
		teamDescriptor.playerDescriptor p = td.players[0];
		// Giving every ability a different value lets each assert show which index a modifier
		// touched.
		for (int i = 0; i < 15; i++)
			p.basics[i] = p.values[i] = 50 + i;
		// +5 flat to t3, -4 flat to t1, +10% of basic to every ability, and a non-ability property.
		clothDescriptor? c = cloth(1, 2, 1, 5, 3, 2, 4, 50, 3, 10, 60, 1, 7);

		p.aplicarObjeto(c, false);
		Assert.Equal(50 + 5, p.values[0]);
		// Property N changes values[N-1]. The 10% is taken from the basic with the fraction
		// dropped, so 51 gives 5 and 64 gives 6.
		Assert.Equal(51 + 5 + 5, p.values[1]);
		Assert.Equal(52 - 4 + 5, p.values[2]);
		Assert.Equal(64 + 6, p.values[14]);
		Assert.Equal(6, p.powers[14]);

		// Removing with true brings values back exactly to basics and powers back to 0.
		p.aplicarObjeto(c, true);
		for (int i = 0; i < 15; i++)
		{
			Assert.Equal(p.basics[i], p.values[i]);
			Assert.Equal(0, p.powers[i]);
		}
		// A null cloth is accepted and changes nothing.
		p.aplicarObjeto((clothDescriptor?)null, false);
		Assert.Equal(50, p.values[0]);
	}
}
