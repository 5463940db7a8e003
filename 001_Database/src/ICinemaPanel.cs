/// <summary>
/// The panel a cutscene shows its captions, bubbles and skip button on; the cinema side gets it
/// through ExMethodRegForCinema._OpenCinemaPanel and CinemaPanel is the one the game gives.
/// </summary>
public interface ICinemaPanel
{
}
