/*
 * Maps two-digit car IDs to display names, and display names to sprite names. Both lookups scan
 * carDictionary one entry at a time. An unknown name gives ID "00", and an unknown ID gives
 * "UNKNOWN", which has its own sprite entry, so GetCarSpriteName returns a sprite for any ID.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarNames : MonoBehaviour {

	public static List<string> carNames = new List<string>();
	
	public static Dictionary<string, string> carDictionary = new Dictionary<string, string>
	{
		{ "00", "CAR" },
		{ "01", "TRACTOR" },
		{ "02", "PICKUP TRUCK" },
		{ "03", "SCHOOL BUS" },
		{ "04", "CEMENT MIXER" },
		{ "05", "SPORTS CAR" },
		{ "06", "CAMPER VAN" },
		{ "07", "MONSTER TRUCK" },
		{ "08", "ICE-CREAM VAN" },
		{ "09", "HOT ROD" },
		{ "10", "TAXI" },
		{ "11", "DUMPER TRUCK" },
		{ "12", "LONDON BUS" },
		{ "13", "BUG" },
		{ "14", "4 x 4" },
		{ "15", "TRUCK" }
	};
	
	//names to file names dictionary
	public static Dictionary<string, string> carSpriteNames = new Dictionary<string, string>
	{
		{ "UNKNOWN"  ,	"unknown_small"},
		{ "CAR" 	,	"standard_small"},
		{ "TRACTOR" ,	"tractor_small"},
		{ "PICKUP TRUCK" ,	"pickup_truck_small"},
		{ "SCHOOL BUS" 		,	"school_bus_small"},
		{ "CEMENT MIXER" 		,	"cement_mixer_small"},
		{ "SPORTS CAR" 		,	"sports_car_small"},
		{ "CAMPER VAN" 		,	"camper_van_small"},
		{ "MONSTER TRUCK" 		,	"monster_truck_small"},
		{ "ICE-CREAM VAN" 		,	"icecream_van_small"},
		{ "HOT ROD" 		,	"hot_rod_small"},
		{ "TAXI" 		,	"taxi_small"},
		{ "DUMPER TRUCK" 		,	"dumper_truck_small"},
		{ "LONDON BUS" 		,	"london_bus_small"},
		{ "BUG" 		,	"bug_small"},
		{ "4 x 4" 		,	"4x4_small"},
		{ "TRUCK" 		,	"truck_small"}
	};

	/// <summary>
	/// Equals is called on carName, so it must not be null; the first matching value wins.
	/// </summary>
	public static string GetCarID (string carName)
	{
		string result = "00";
		
		foreach(KeyValuePair<string, string> entry in carDictionary){
			if(carName.Equals(entry.Value)){
				result = entry.Key;
				break;
			}
		}
		
		return result;
	}

	public static string GetCarName (string carID)
	{
		string result = "UNKNOWN";
		
		foreach(KeyValuePair<string, string> entry in carDictionary){
			if(carID.Equals(entry.Key)){
				result = entry.Value;
				break;
			}
		}
		
		return result;
	}
	
	public static string GetCarSpriteName (string carID)
	{
		// All 16 names in carDictionary, plus "UNKNOWN", have sprite entries, so this indexer
		// finds a key for every input.
		return carSpriteNames[CarNames.GetCarName(carID)];
	}

}
