/*
 * Pairs a zone id string with its ADCVideoZoneType; the constructor sets both fields.
 */
using UnityEngine;

public class ADCVideoZone{
	public string zoneId = string.Empty;
	public ADCVideoZoneType zoneType;
	
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType){
		zoneId = newZoneId;
	    zoneType = newVideoZoneType;
	}
}
