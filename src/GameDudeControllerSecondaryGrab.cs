/// <summary>
/// Adds nothing to NontendoControllerSecondaryGrab and only gives that behaviour its own type.
/// </summary>
public class GameDudeControllerSecondaryGrab : NontendoControllerSecondaryGrab
{



}
