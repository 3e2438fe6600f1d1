public static class Constants
{
	/// <summary>One ten-thousandth, the unit of rates in the config.</summary>
	public const float ONE_WAN_F = CfgManager.DATA_RATE_FACTOR;
}
