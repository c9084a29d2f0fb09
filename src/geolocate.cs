using UnityEngine;
using System.Globalization;

/// <summary>
/// Knows the country this device is in, as a two letter code, for the rooms it hosts.
/// </summary>
public class geolocate : MonoBehaviour
{
	public string countryCode = "?";

	void Awake()
	{
		string region = RegionInfo.CurrentRegion.TwoLetterISORegionName;
		if (region.Length == 2 && region != "IV")
		{
			countryCode = region;
		}
	}
}
