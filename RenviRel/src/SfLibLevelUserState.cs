/// <summary>
/// A level of a level group (SfLevelGroupConfig): the group and the level's index in it.
/// </summary>
public class SfLibLevelUserState
{
	public SfLibLevelUserState(SfLevelGroupConfig group, int level)
	{
		Group = group;
		Level = level;
	}

	public SfLevelGroupConfig Group { get; private set; }
	public int Level { get; private set; }
}
