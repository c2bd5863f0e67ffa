/*
 * Formats seconds as a clock string and saves or restores a SortedList of Gryadka objects as
 * Base64 binary-formatter text in PlayerPrefs. SerializeData only returns the string, and the
 * caller stores it. DeserializeData reads it back by key, passes every type through
 * SaveDataBinder, and builds a fresh list when nothing is stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;

using UnityEngine;

public static class Helper 
{

	static public string SecondsToTime (float seconds) 
	{
		// Example: 75.5 gives 1 minute, 15 seconds and a fraction of 0.5, printed as 1:15.50.
		int iSec		= ((int)seconds) % 60;
		int iMin		= (int)seconds / 60;
		float fMil		= seconds - (int)seconds;	
		return string.Format("{0:0}:{1:00}{2:.00}", iMin, iSec, fMil);
	}
	
	#region Binary Formatter
	/// <summary>
	/// Serializes the data.
	/// </summary>
	/// <returns>
	/// The data.
	/// </returns>
	/// <param name='DataToSerialize'>
	/// Data to serialize.
	/// </param>
	public static string SerializeData(System.Object DataToSerialize)
	{
		BinaryFormatter bFormatter = new BinaryFormatter();
		MemoryStream mStream = new MemoryStream();
		bFormatter.Serialize(mStream, DataToSerialize);
		
		return Convert.ToBase64String(mStream.GetBuffer());
	}
	
	/// <summary>
	/// Deserializes the data.
	/// </summary>
	/// <returns>
	/// The data.
	/// </returns>
	/// <param name='PlayerPrefName'>
	/// Player pref name.
	/// </param>
	public static SortedList DeserializeData(string PlayerPrefName)
	{
		string sData = PlayerPrefs.GetString(PlayerPrefName);
		// A missing key gives an empty string from GetString, so a first run builds a new list.
		if (!string.IsNullOrEmpty(sData))
		{
			BinaryFormatter bFormatter = new BinaryFormatter();
			bFormatter.Binder = new SaveDataBinder();
			MemoryStream mStream = new MemoryStream(Convert.FromBase64String(sData));
			return (SortedList)(bFormatter.Deserialize(mStream));
		}
		else
		{
			return GenNewList();
		}
		
	}

	/// <summary>
	/// Only lets the types of the saved farm state through.
	/// </summary>
	private sealed class SaveDataBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// Tries the assembly-qualified name first, then the bare name, which finds types in
			// the running assembly or the core library.
			Type type = Type.GetType(typeName + ", " + assemblyName, false);
			if (type == null)
			{
				type = Type.GetType(typeName, false);
			}
			if (type == null || !IsAllowedType(type))
			{
				throw new SerializationException("Unexpected type in saved data: " + typeName);
			}
			return type;
		}

		private static bool IsAllowedType(Type type)
		{
			// Arrays are judged by their element type, so Gryadka[] passes while an array of any
			// other class fails.
			while (type.IsArray)
			{
				type = type.GetElementType();
			}
			return type == typeof(Gryadka)
				|| type.IsPrimitive
				|| type == typeof(string)
				|| type.Namespace == "System.Collections"
				|| type.Namespace == "System.Globalization";
		}
	}
	
	#endregion

	
	static private SortedList GenNewList()
	{
		SortedList gryadkaList = new SortedList();
		// Keys are the strings 0 through 9, each holding a new Gryadka.
		for(int i=0; i<10; i++)
		{
			gryadkaList.Add(i.ToString(), new Gryadka());
		}
		return gryadkaList;
	}

}
