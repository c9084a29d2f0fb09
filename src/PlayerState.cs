/// <summary>
/// What a player is doing, as LocalPlayerMove sends it in pstate: 0 walking, 1 driving, 2 riding.
/// </summary>
public static class PlayerState
{
	public enum PSTATE
	{
		PS_WALKING,
		PS_DRIVING,
		PS_PASSENGER
	}
}
