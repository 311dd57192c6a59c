/*
 * Drives the game from its login screen through the Player harness. Each test calls
 * TestGame.Start, sends click, type, key and wait commands addressed by scene path, and then
 * checks one of three things: the text dump from Show, a component found by path, or shared static
 * state in Stats and PlayerPrefs.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Putting these tests in the same xUnit collection as StreamingTests runs them one after another,
/// since both drive the same static engine.
/// </summary>
[Collection("Engine")]
public class StartTests
{
	[Fact]
	public void StartShowsTheLoginScreenWithItsFields()
	{
		Player p = TestGame.Start();
		string screen = p.Show();
		foreach (string field in new[] { "txtUser", "txtPass", "botEntrar", "botCheck", "botOpciones", "botAyuda" })
			Assert.Contains(field, screen);
		Assert.Equal("http://127.0.0.1:8080/GAME", Stats.baseURL);
		// Typed text goes to the field clicked last, and the test expects clicking the password
		// field to leave "ana" in the user field.
		p.Run("click main.mcContenedor.login.txtUser");
		p.Run("type ana");
		p.Run("click main.mcContenedor.login.txtPass");
		Assert.Equal("ana", p.Find("main.mcContenedor.login.txtUser").GetComponent<newText>().text);
	}

	[Fact]
	public void HelpOpensPagesAndCloses()
	{
		Player p = TestGame.Start();
		p.Run("click main.mcContenedor.login.botAyuda");
		newSprite tuto = p.Find("main.mcContenedorPopup.ayuda.wndTuto").GetComponent<newSprite>();
		// The frame is read before the click, so the check stays relative: one page on, whatever
		// page the help opens at.
		int first = tuto.currentFrame;
		p.Run("click main.mcContenedorPopup.ayuda.wndTuto.botNext");
		Assert.Equal(first + 1, tuto.currentFrame);
		p.Run("click main.mcContenedorPopup.ayuda.wndTuto.botCerrar");
		// Closing removes the help window from the scene, so Find returns null instead of finding
		// it hidden.
		Assert.Null(p.Find("main.mcContenedorPopup.ayuda"));
	}

	[Fact]
	public void AnOptionAcceptedIsInForceAfterARestart()
	{
		Player p = TestGame.Start();
		p.Run("click main.mcContenedor.login.botOpciones");
		bool full = Stats.gfxFullScreen;
		p.Run("click main.mcContenedorPopup.opciones.botPantallaCompleta");
		p.Run("click main.mcContenedorPopup.opciones.botAceptar");
		Assert.Equal(!full, Stats.gfxFullScreen);
		// Putting the old value back means only Start reloading the accepted setting can make the
		// next assert pass.
		Stats.gfxFullScreen = full;
		TestGame.Start();
		Assert.Equal(!full, Stats.gfxFullScreen);
	}

	[Fact]
	public void ParentalControlRefusesTwoPasswordsThatDiffer()
	{
		Player p = TestGame.Start();
		p.Run("click main.mcContenedor.login.botOpciones");
		p.Run("click main.mcContenedorPopup.opciones.botControlParental");
		p.Run("click main.mcContenedorPopup.opciones.mcControlParental.txtNewPass");
		p.Run("type uno");
		p.Run("click main.mcContenedorPopup.opciones.mcControlParental.txtConfirmPass");
		p.Run("type dos");
		// The stored value is read before accepting, so the assert proves that mismatched
		// passwords write nothing.
		string before = PlayerPrefs.GetString("parentalPass");
		p.Run("click main.mcContenedorPopup.opciones.mcControlParental.botAceptar");
		Assert.Equal(before, PlayerPrefs.GetString("parentalPass"));
		Assert.Contains(newLocalization.getTextByID(10110), p.Show());
		// The popup is over the options window: its button takes the click.
		p.Run("click main.mcPopUp.botAceptar");
		// Unlike the help window, the message popup stays in the scene after dismissal and is only
		// hidden.
		Assert.False(p.Find("main.mcPopUp").GetComponent<newSprite>().visible);
	}

	[Fact]
	public void F1ShowsTheConsoleWithTheLog()
	{
		Player p = TestGame.Start();
		Assert.DoesNotContain("Consola:", p.Show());
		p.Run("key F1");
		// The wait gives the engine time to show the console before the screen is read, and the
		// carriage returns are stripped so line endings do not matter.
		p.Run("wait 1");
		Assert.Contains("Consola:\nCarga login", p.Show().Replace("\r", ""));
	}
}
