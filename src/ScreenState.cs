/*
 * Lists the phases a screen can be in, including transitions.
 */
namespace artbook_fna
{
	public enum ScreenState
	{
		Active,
		Deactivated,
		TransitionOn,
		TransitionOff,
	};
}
