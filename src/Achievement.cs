/*
 * An achievement as the achievement services know it (only Crystal's id is kept).
 */
using System;

[Serializable]
public class Achievement
{
	public string crystalID;
}
