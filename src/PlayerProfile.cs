/*
 * The save store of the three player slots ("Player0" to "Player2"). Each value lives in PlayerPrefs
 * under "<slot>/<key>" as a string whose first letter names its type (i, b, f or s), so GetValue
 * gives back exactly the boxed type that was stored. Each slot also keeps the list of its keys under
 * "<slot>#Keys", one a line, so that a slot can be deleted. The current slot is kept in PlayerPrefs
 * as well; switching and deleting are written at once, so they survive a restart.
 */
using System.Globalization;
using UnityEngine;

public static class PlayerProfile
{
	const string CURRENT_PLAYER_KEY = "CurrentPlayer";
	const string DEFAULT_PLAYER = "Player0";
	const string KEY_LIST_SUFFIX = "#Keys";

	public static string CurrentPlayer
	{
		get { return PlayerPrefs.GetString( CURRENT_PLAYER_KEY, DEFAULT_PLAYER ); }
	}

	public static void SwitchProfile( string playerName )
	{
		PlayerPrefs.SetString( CURRENT_PLAYER_KEY, playerName );
		PlayerPrefs.Save();
	}

	public static object GetValue( string key, object defaultValue )
	{
		string slotKey = SlotKey( key );
		if( !PlayerPrefs.HasKey( slotKey ) )
		{
			return defaultValue;
		}

		string stored = PlayerPrefs.GetString( slotKey );
		string text = stored.Substring( 1 );
		switch( stored[0] )
		{
		case 'i':
			return int.Parse( text, CultureInfo.InvariantCulture );
		case 'b':
			return text == "1";
		case 'f':
			return float.Parse( text, CultureInfo.InvariantCulture );
		default:
			return text;
		}
	}

	public static void SetValue( string key, object value )
	{
		string stored;
		if( value is int )
		{
			stored = "i" + ((int)value).ToString( CultureInfo.InvariantCulture );
		}
		else if( value is bool )
		{
			stored = (bool)value ? "b1" : "b0";
		}
		else if( value is float )
		{
			stored = "f" + ((float)value).ToString( "R", CultureInfo.InvariantCulture );
		}
		else
		{
			stored = "s" + value;
		}

		string slotKey = SlotKey( key );
		if( !PlayerPrefs.HasKey( slotKey ) )
		{
			string keyListKey = CurrentPlayer + KEY_LIST_SUFFIX;
			string keyList = PlayerPrefs.GetString( keyListKey, "" );
			PlayerPrefs.SetString( keyListKey, keyList + key + "\n" );
		}
		PlayerPrefs.SetString( slotKey, stored );
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}

	public static void DeleteCurrentPlayer()
	{
		string keyListKey = CurrentPlayer + KEY_LIST_SUFFIX;
		foreach( string key in PlayerPrefs.GetString( keyListKey, "" ).Split( '\n' ) )
		{
			if( key.Length > 0 )
			{
				PlayerPrefs.DeleteKey( SlotKey( key ) );
			}
		}
		PlayerPrefs.DeleteKey( keyListKey );
		PlayerPrefs.Save();
	}

	static string SlotKey( string key )
	{
		return CurrentPlayer + "/" + key;
	}
}
