/// <summary>
/// Events of a role model while its parts load.
/// </summary>
public enum EntitySkinEvent
{
	ComponentPreLoad,
	ComponentInstalled,
}
