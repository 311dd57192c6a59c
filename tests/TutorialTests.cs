using System;
using UnityEngine;
using Xunit;

/// The tutorial, started as the mode menu's tutorial button starts it once a team is chosen, played with keys.
[Collection("Engine")]
public class TutorialTests
{
	Player m_player;
	static tutorialGC Tuto { get { return newRoot.root.getChildByName("tutorial") as tutorialGC; } }
	static int Step { get { return ((MatchManagerTutorial)MatchManager.instance).m_usCurrentStep; } }
	static State<MatchManager> Match { get { return MatchManager.instance.stateMachine.current; } }
	static BasketBall Ball { get { return BasketCourt.ball; } }
	static BasketPlayer Me { get { return BasketTeam.me.players[MatchManagerTutorial.ACTIVE_PLAYER]; } }
	static string Lower { get { return Tuto.getChildByName("mcContenedorInf.txt").text; } }

	static void Run(float seconds) { for (float t = 0; t < seconds; t += 1 / 30f) Engine.Frame(1 / 30f); }
	static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 1 / 30f) Engine.Frame(1 / 30f);
		return done();
	}
	static void Key(KeyCode k, float seconds = 0.1f) { Input.SetKey(k, true); Run(seconds); Input.SetKey(k, false); Run(0.1f); }
	/// Holds the arrows that move towards p (left is +x, down is +z); none once there.
	static bool Steer(Vector3 from, Vector3 p, float near = 0.3f)
	{
		Vector3 d = p - from;
		Input.SetKey(KeyCode.LeftArrow, d.x > near); Input.SetKey(KeyCode.RightArrow, d.x < -near);
		Input.SetKey(KeyCode.DownArrow, d.z > near); Input.SetKey(KeyCode.UpArrow, d.z < -near);
		return Math.Abs(d.x) <= near && Math.Abs(d.z) <= near;
	}
	static void GoTo(BasketPlayer who, Vector3 p) { RunUntil(() => Steer(who.position, p), 10); Steer(p, p); Run(0.1f); }
	/// The step's coach panel closes after its seconds; then the player has control.
	static void WaitPanel() { Assert.True(RunUntil(() => !Tuto.contenedorSuperiorIsShowed(), 12)); Run(0.2f); }
	static void Next(int step) { Assert.Equal(step, Step); Key(KeyCode.Return); }
	/// The step's upper panel, once it shows, names the key that the step takes.
	static void Names(string key) { Assert.True(RunUntil(() => Tuto.contenedorSuperiorIsShowed() && Tuto.getChildByName("mcContenedorSup.txt").text.Contains(" " + key + " "), 15), key); }
	/// Return leaves the first panel (a second tutorial of the same run takes a second Return: the first step keeps its flag).
	static void Begin() { for (int i = 0; i < 2 && Match == MatchTutoStarter.instance; i++) Key(KeyCode.Return); }

	/// The mode menu's tutorial button as it leaves things; a logged-in user who chose a team when the job asks for it.
	void StartTutorial(bool chooseTeam = false)
	{
		m_player = chooseTeam ? AccountTests.ChooseTeam() : TestGame.Start();
		// The card and cloth tables as the game reads them (other tests set their own).
		cardDescriptor.loadDescriptors();
		clothDescriptor.loadDescriptors();
		if (chooseTeam) m_player.Run("click main.mcContenedor.miniCabecera.modalidadJuego.botTutorial");
		else mainGC.openGame(Mode.tutorial);
		Assert.True(RunUntil(() => MatchManager.instance != null && Match == MatchTutoStarter.instance && Tuto != null, 30));
		Assert.Equal(5, BasketTeam.me.players.Length);
		Assert.Equal(5, BasketTeam.you.players.Length);
	}

	/// Shoots from at, the shot key held for hold seconds, until the step is done.
	static void ShootUntil(int step, Vector3 at, float hold, int tries = 25)
	{
		WaitPanel();
		for (int i = 0; i < tries && Step != step; i++)
		{
			if (Ball.owner != Me) GoTo(Me, Ball.position2D);
			RunUntil(() => Ball.owner == Me, 3);
			GoTo(Me, at);
			Key(KeyCode.D, hold);
			RunUntil(() => Step == step || Ball.owner == null && Ball.stateMachine.current != BallShot.instance, 5);
		}
		Next(step);
	}

	[Fact]
	public void TheTutorialRunsToItsEndWithTheKeysEachStepAsks()
	{
		StartTutorial(true);
		Assert.Equal(newLocalization.getTextByID(11000), Tuto.getChildByName("mcContenedorSup.txt").text);
		Key(KeyCode.D);
		Assert.Equal(Me, Ball.owner);	// no shot before the tutorial starts
		Begin();
		// 1: pick up the loose balls
		WaitPanel();
		Assert.True(RunUntil(() => { if (Ball.owner == null) Steer(Me.position, Ball.position2D, 0.2f); return Step == 0; }, 60));
		Steer(Me.position, Me.position);
		Next(0);
		// 2: sprint, 2.8 s without letting go of the arrows
		Names("W");
		WaitPanel();
		Input.SetKey(KeyCode.W, true);
		Input.SetKey(KeyCode.DownArrow, true);
		Run(1.5f);
		Input.SetKey(KeyCode.DownArrow, false);
		Key(KeyCode.UpArrow, 2f);
		Input.SetKey(KeyCode.W, false);
		Next(1);
		// 3, 4: score; a three is refused in step 4
		Names("D");
		ShootUntil(2, new Vector3(-9, 0, 0), 0.64f);
		WaitPanel();
		GoTo(Me, new Vector3(-4, 0, 0));
		Key(KeyCode.D, 0.64f);
		Assert.Equal(newLocalization.getTextByID(11046), Lower);
		Assert.Equal(Me, Ball.owner);
		ShootUntil(3, new Vector3(-9, 0, 0), 0.64f);
		// 5, 6: a three, a step-back three
		ShootUntil(4, new Vector3(-5, 0, 0), 0.64f);
		ShootUntil(5, new Vector3(-6, 0, -4), 0.64f);
		// 7: dunk
		Names("D");
		ShootUntil(6, new Vector3(-13, 0, 1), 0.1f);
		// 8: pass to every team-mate
		Assert.True(RunUntil(() => Match == MatchTutoStepEight.instance, 10));
		Names("S");
		WaitPanel();
		int[] order = { 0, 2, 3, 4, 1 };
		for (int n = 0, k = 0; n < 30 && Step != 7; n++)
		{
			BasketPlayer from = Ball.owner, to = BasketTeam.me.players[order[k % 5]];
			if (from == null) GoTo(BasketTeam.me.onControl, Ball.position2D);
			else if (from == to) k++;
			else
			{
				Steer(from.position, to.position, 0.5f);
				Key(KeyCode.S);
				Steer(Vector3.zero, Vector3.zero);
				RunUntil(() => Ball.owner == to, 3);
			}
		}
		Next(7);
		// 9: steal
		Assert.True(RunUntil(() => Match == MatchTutoStepNine.instance, 10));
		Names("S");
		WaitPanel();
		Assert.True(RunUntil(() =>
		{
			BasketPlayer o = Ball.owner;
			if (o == null) Steer(Me.position, Ball.position2D, 0.2f);
			else if (o.team == BasketTeam.me) Steer(Vector3.zero, Vector3.zero);
			else if (!Steer(Me.position, o.position, 1f)) Input.SetKey(KeyCode.S, false);
			else Input.SetKey(KeyCode.S, !Input.GetKey(KeyCode.S));
			return Step == 8;
		}, 90));
		Steer(Vector3.zero, Vector3.zero);
		Input.SetKey(KeyCode.S, false);
		// The steal starts the count of failed tries afresh, so the chance does not keep falling from one steal to the next.
		Assert.Equal((ushort)0, typeof(PlayerStealTutorial).GetField("m_usStealAttempts", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null));
		Next(8);
		// 10: block the shooter
		Names("D");
		WaitPanel();
		BasketPlayer shooter = BasketTeam.you.players[0];
		Assert.True(RunUntil(() =>
		{
			bool there = Steer(Me.position, shooter.position + (BasketCourt.leftBasket.position2D - shooter.position).normalized * 1.2f, 0.4f);
			Input.SetKey(KeyCode.D, there && shooter.stateMachine.current == PlayerShotJumpTutorial.instance && !Input.GetKey(KeyCode.D));
			return Step == 9;
		}, 120));
		Steer(Vector3.zero, Vector3.zero);
		Input.SetKey(KeyCode.D, false);
		Next(9);
		// 11: switch to each marked team-mate
		Assert.True(RunUntil(() => Match == MatchTutoStepEleven.instance, 10));
		Names("A");
		WaitPanel();
		Assert.True(RunUntil(() =>
		{
			int t = MatchTutoStepEleven.m_iToControlPlayer;
			Input.SetKey(KeyCode.A, t >= 0 && BasketTeam.me.onControl != BasketTeam.me.players[t] && PlayerControlDefendTutorial.m_bActiveActionD && !Input.GetKey(KeyCode.A));
			return Step == 10;
		}, 60));
		Input.SetKey(KeyCode.A, false);
		Next(10);
		// 12: a talent of the one talented player: pass to him, then his talent key
		WaitPanel();
		Assert.True(RunUntil(() => inGameGC.instance.visible, 10));
		BasketPlayer talented = MatchTutoStepTwelve2.instance.TalentedPlayer;
		for (int n = 0; n < 10 && Step != 11; n++)
		{
			if (Ball.owner == null) GoTo(BasketTeam.me.onControl, Ball.position2D);
			else if (Ball.owner != talented)
			{
				Steer(Ball.owner.position, talented.position, 0.5f);
				Key(KeyCode.S);
				Steer(Vector3.zero, Vector3.zero);
				RunUntil(() => Ball.owner == talented, 3);
			}
			else { Key(KeyCode.Alpha4); Run(2); }
		}
		Next(11);
		// 13: play the three cards
		WaitPanel();
		Assert.True(RunUntil(() => inGameGC.instance.visible, 10));
		Run(0.5f);
		Key(KeyCode.Alpha1); Key(KeyCode.Alpha2); Key(KeyCode.Alpha3);
		Assert.True(RunUntil(() => Step == 12, 10));
		Assert.Equal(newLocalization.getTextByID(11030), Lower);
		// Back to the menus
		Key(KeyCode.Return);
		Assert.True(MatchManager.instance == null);
		Assert.True(m_player.Until(() => m_player.Shown("main.mcContenedor.miniCabecera.modalidadJuego") != null));	// the modes again
	}

	[Fact]
	public void TheExitButtonLeavesMidStep()
	{
		StartTutorial(true);
		Begin();
		WaitPanel();
		Assert.Equal(MatchTutoStepOne.instance, Match);
		m_player.Click("tutorial.botSalir");
		Assert.True(MatchManager.instance == null && BasketCourt.ball == null);
		Assert.True(m_player.Until(() => m_player.Shown("main.mcContenedor.miniCabecera.modalidadJuego") != null));	// the modes again
	}

	[Fact]
	public void AShotIsInOnlyWhenReleasedInsideItsWindow()
	{
		StartTutorial();
		MatchManager.instance.stateMachine.changeState(MatchTutoStepThree.instance);
		WaitPanel();
		PlayerShotJumpTutorial shot = PlayerShotJumpTutorial.instance;
		PlayerShotJumpTutorial.ShotInstant? heard = null;
		PlayerShotJumpTutorial.HandlerInstantShot hear = i => heard = heard ?? i;
		shot.Inform_Instant_Shot += hear;
		shot.ForceBallScored(true);
		GoTo(Me, new Vector3(-9, 0, 0));
		Run(0.5f);
		// Hold times: early (before frame 11 of the jump at 25 a second), in the middle of the window, late.
		foreach (float hold in new[] { 0.2f, 0.64f, 1.0f })
		{
			Me.stateMachine.changeState(PlayerControlAttackCBTutorial.instance);
			heard = null;
			CMSGARBShot.m_puntos = 9;
			Key(KeyCode.D, hold);
			Assert.True(RunUntil(() => Me.stateMachine.current == PlayerShotTutorial.instance, 2));
			Assert.Equal(hold == 0.64f ? 2 : 0, CMSGARBShot.m_puntos);
			Assert.Equal(hold < 0.5f ? PlayerShotJumpTutorial.ShotInstant.early : hold > 0.9f ? PlayerShotJumpTutorial.ShotInstant.late : (PlayerShotJumpTutorial.ShotInstant?)null, heard);
			Assert.True(RunUntil(() => Ball.owner == null, 2));	// released by the throw's clip event
			Run(3);
		}
		shot.Inform_Instant_Shot -= hear;
		shot.ForceBallScored(false);
	}

	[Fact]
	public void APassIsCaughtByTheTeamMateItIsAimedAt()
	{
		StartTutorial();
		MatchTutoTransition.instance.NextStep = MatchTutoStepEight.instance;
		MatchManager.instance.stateMachine.changeState(MatchTutoTransition.instance);
		Assert.True(RunUntil(() => Match == MatchTutoStepEight.instance, 10));
		Names("S");
		WaitPanel();
		Run(0.5f);
		Steer(Me.position, BasketTeam.me.players[0].position, 0.5f);
		Key(KeyCode.S);
		Steer(Vector3.zero, Vector3.zero);
		BasketPlayer to = BasketTeam.me.receiver;
		Assert.NotEqual(Me, to);
		bool lost = false;
		Assert.True(RunUntil(() => { lost |= Ball.stateMachine.current == BallLost.instance; return Ball.owner == to; }, 3));
		Assert.False(lost);
		Assert.Equal(to, BasketTeam.me.onControl);
	}

	[Fact]
	public void AMissReboundsOffTheRimAndAMakeDropsThroughTheHoop()
	{
		StartTutorial();
		MatchManager.instance.stateMachine.changeState(MatchTutoStepThree.instance);
		WaitPanel();
		Basket basket = Me.team.attackBasket;
		Vector3 from = new Vector3(-8, 1.2f, 2), aim = basket.position + Vector3.up * 0.2f;
		foreach (byte points in new byte[] { 0, 2 })
		{
			Ball.desviacion = Vector3.zero;
			CMSGARBShot.m_puntos = points;
			basket.setTap(points == 0);
			Ball.doShot(from, basket);
			Vector3 p0 = Ball.position, v0 = Ball.rigidbody.velocity, last = p0;
			// The ball flies the arc the shot's maths solved for, which passes through the point it aimed at.
			Func<float, Vector3> arc = t => p0 + v0 * t + Physics.gravity * (0.5f * t * t);
			Vector3 flat = new Vector3(v0.x, 0, v0.z);
			Assert.True((arc(new Vector3(aim.x - p0.x, 0, aim.z - p0.z).magnitude / flat.magnitude) - aim).magnitude < 0.02f);
			for (int i = 0; i < 90; i++)
			{
				last = Ball.position;
				Engine.Frame(1 / 30f);
				if (Ball.shotEnd() || Ball.stateMachine.current != BallShot.instance) break;
				Assert.True((Ball.position - arc(Ball.shotTime())).magnitude < 0.01f);
			}
			bool rebound = Ball.stateMachine.previous == BallRebound.instance, through = false;
			for (int i = 0; i < 30; i++)
			{
				last = Ball.position;
				Engine.Frame(1 / 30f);
				rebound |= Ball.stateMachine.previous == BallRebound.instance;
				through |= basket.Intersect(last, Ball.position);
			}
			Assert.Equal(points == 0, rebound);
			Assert.Equal(points != 0, through);
			Run(2);
		}
	}
}
