// Stands in for the distributor's licence service that ISODistributorProtector asks; it can't be reached here, so it always refuses.
public static class ISODistributor
{
	public static bool IsLicensed()
	{
		return false;
	}
}
