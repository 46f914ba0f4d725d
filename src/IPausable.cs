// An object that a PausableComponent registers with the PauseManager: it hears the pause and the
// resume of the game.
public interface IPausable
{
	void OnPause();
	void OnResume();
}
