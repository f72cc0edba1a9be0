/// <summary>
/// Serializable class holding a single bool, nowWalk, saved with its owner.
/// </summary>
[System.Serializable]
public class CharacterStatus
{
	public bool nowWalk;
}
