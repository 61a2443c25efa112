/*
 * Wraps Unity PlayerPrefs so that int and long values are stored as strings under a derived key,
 * and every write is saved at once. Setters build the key as the key's hash code followed by the
 * key text. They build the value as the value's hash code, a '$', then the number. Getters rebuild
 * the same key and parse the part after the '$'. String entries skip this format and use the raw
 * key.
 */
using UnityEngine;

public static class KTPlayerPrefs {

	public static void SetInt(string key, int val)
	{
		PlayerPrefs.SetString(GetKey(key), GetValue(val));
		PlayerPrefs.Save ();
	}

	public static int GetInt(string key)
	{
		return GetActualValue (key);
	}

	public static void SetString(string key, string val)
	{
		PlayerPrefs.SetString (key, val);
		PlayerPrefs.Save ();
	}

	public static string GetString(string key)
	{
		return PlayerPrefs.GetString (key);
	}

	public static void SetLong(string key, long val)
	{
		PlayerPrefs.SetString(GetKey(key), GetLongValue(val));
		PlayerPrefs.Save ();
	}
	
	public static long GetLong(string key)
	{
		return GetActualLongValue (key);
	}

	/// <summary>
	/// Deletes every PlayerPrefs entry, including those written outside this class.
	/// </summary>
	public static void Reset()
	{
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.Save ();
	}

	static int GetActualValue(string key)
	{
		string val = PlayerPrefs.GetString (GetKey (key));
		if (val != null) {
			// Only the second '$'-separated part is parsed, and an entry with no '$' reads as 0.
			string[] strs = val.Split ('$');
			if(strs.Length > 1)
			{
				int value = 0;
				// A failed parse leaves value at 0, so corrupt and absent entries both read as 0.
				int.TryParse(strs[1], out value);
				return value;
			}
			else
				return 0;
		}

		return 0;

	}

	static long GetActualLongValue(string key)
	{
		string val = PlayerPrefs.GetString (GetKey (key));
		if (val != null) {
			string[] strs = val.Split ('$');
			if(strs.Length > 1)
			{
				long value = 0;
				long.TryParse(strs[1], out value);
				return value;
			}
			else
				return 0;
		}

		return 0;
		
	}

	static string GetKey(string key)
	{
		return string.Empty + key.GetHashCode() + key;
	}

	static string GetValue(int val)
	{
		return string.Empty + val.GetHashCode() + "$" + val;
	}

	static string GetLongValue(long val)
	{
		return string.Empty + val.GetHashCode() + "$" + val;
	}
}
