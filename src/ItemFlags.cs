/*
 * Flags of a store item. A default item is the player's from the start, bought or not.
 */
[System.Serializable]
public class ItemFlags
{
	public bool defaultItem;
}
