/*
 * Returning a token frees its spot. Zombie behaviours return theirs on every cancel, also before
 * they got one or after returning it, so Return takes a null or spent token as a no-op.
 */
public static class AccessTokenExt
{
	public static void Return(this AccessToken token)
	{
		if (token != null)
			token.Release();
	}
}
