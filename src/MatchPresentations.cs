/*
 * Plays the pre-game presentation as a chain of movie loads. Entry loads the in-game movie, whose
 * callback loads the "presentacionQuinteto" movie. That movie's callback sets the court logo,
 * hides the preloader, starts the environment and team covers, and after a transition starts the
 * local team's opening state. Exit shows the in-game UI and unloads the presentation movie.
 */
using UnityEngine;

public class MatchPresentations : State<MatchManager>
{
	public MatchPresentations() { }
	
	private static MatchPresentations m_instance = new MatchPresentations();
	
	public static MatchPresentations instance
	{
		get { return m_instance; }
	}
	
	private static newCharacter.mouseEvent s_func = delegate(newCharacter _this) {
		s_func2(_this);
	};
	
	private static newCharacter.mouseEvent s_func2 = delegate(newCharacter _this)
	{
		newRoot.loadMovie("presentacionQuinteto", delegate(newCharacter _this2)
		{
			// The court logo comes from whichever team has id 0.
			BasketCourt.court.chageLogo(BasketTeam.me.id == 0 ? BasketTeam.me.logo : BasketTeam.you.logo);
			preloadGC.instance.visible = false;
			BasketCourt.court.playEnvironment();
			BasketTeam.me.setCovers();
			BasketTeam.you.setCovers();
            BasketCourt.court.showTransition(2, delegate { BasketTeam.me.stateMachine.changeState(TeamBeginning.instance); });
		},_this as newSprite);
	};
	
	public override void Enter(MatchManager _match) {
		
		newRoot.loadMovie("inGame", s_func, precargaIngameGC.container as newSprite);
		
	}
	
	public override void Exit(MatchManager _match) {
		if (inGameGC.instance != null) inGameGC.instance.visible = true;
		presentacionQuintetoGC.instance.unloadMovie();
	}
}
