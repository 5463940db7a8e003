/// <summary>
/// Tag kinds: Undefine 0, Tag 1, Impression 2.
/// </summary>
public enum TagType
{
	Undefine,
	Tag,
	Impression
}
