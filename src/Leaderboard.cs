/*
 * Serializable leaderboard data: a list of entries, each with a name, a social id and a nullable
 * rank and value. The four-argument constructor sets both numbers, while the empty one leaves them
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Leaderboard
{
	[System.Serializable]
	public class Entry
	{
		public string playerName;
        public string facebookId;
		public long? rank;
		public long? value;

        public Entry(){}

        public Entry(string name, string fbId, long rank, long value)
        {
            this.playerName = name;
            this.facebookId = fbId;
            this.rank = rank;
            this.value = value;
        }
	}
	public List<Entry> entries;
}
