/// <summary>
/// Declares three zone kinds; None is first, so it is the default value zero.
/// </summary>
public enum ADCVideoZoneType
{
	None,
	Interstitial,

	V4VC,
}
