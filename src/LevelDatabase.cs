/*
 * Asset holding level configuration: tile data settings entries and a list of room names.
 */
using UnityEngine;
using System;

public class LevelDatabase : ScriptableObject
{
	[Serializable]
	public struct TileDataSettings
	{
		/// <summary>
		/// Each entry carries this level threshold, a name and a tile set.
		/// </summary>
		public int untilLevel;
		public string name;
		public TileSet tileSet;
	}

	public TileDataSettings[] tileDataSettings;
	public string[] rooms;


}
