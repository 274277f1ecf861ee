/*
 * Holds a fixed table of per-level Spine settings keyed by four-digit number strings, filled once
 * on first use and shared by every caller. The lookup helpers Lis and Tem call Dic before reading,
 * so the table is filled whichever is called first. Each record pairs a SpinePath with an effect
 * name, a timing value and an EditPos/EditScale pair. Tem finds one record by exact key and
 * returns null when it is absent. Lis gathers records by colon-delimited prefix; for these
 * colon-free keys that reduces to an exact match or, with no arguments, the whole table.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System;

public class SpineTemplate
{
	/// <summary>
	/// Numeric string such as "1001"; in every entry SpinePath is "level_" followed by this key.
	/// </summary>
	public string key;
	public string SpinePath;
	/// <summary>
	/// Though its type is bool, it is false only for 1061 and 1062 and true for every other entry.
	/// </summary>
	public bool EffectType;
	/// <summary>
	/// Every entry holds the same value here, and each record owns its own string field, so
	/// changing one record's effect leaves the others unchanged.
	/// </summary>
	public string EffectName;
	/// <summary>
	/// 0.16f in every entry.
	/// </summary>
	public float DizzinessTime;
	/// <summary>
	/// Stored as text holding two comma-separated integers, for example "30,-60". Nothing in this
	/// class parses it, so splitting and converting is left to whoever reads the record. The second
	/// number is negative in every entry, from -20 down to -165.
	/// </summary>
	public string EditPos;
	/// <summary>
	/// Ranges from 9 (1062) to 40 (1046) across the table.
	/// </summary>
	public float EditScale;

	/// <summary>
	/// Returns entries whose key, with a colon appended, starts with the arguments joined and ended
	/// by colons. Since no key here contains a colon, Lis(1001) builds "1001:" and returns just
	/// that entry. Lis("10") returns nothing, not every key starting with 10, and two or more
	/// arguments can never match. No arguments yields the whole table. Integer arguments work
	/// because int.ToString gives the same digits as the keys.
	/// </summary>
	static public List<SpineTemplate> Lis(params object[] keys)
	{
		Dic();
		string kk = string.Empty;
		for (int i = 0; i < keys.Length;i++)
		{
			kk = kk + keys[i].ToString() + ":";
		}
		List<SpineTemplate> _template = new List<SpineTemplate>();
		// Scans the whole table on each call, so cost grows with its size (55 entries here).
		foreach (var item in msData)
		{
			// The appended colon is what stops a partial key from matching as a prefix.
			if ((item.Key + ":").StartsWith(kk))
			{
				_template.Add(item.Value);
			}
		}
		return _template;
	}
	/// <summary>
	/// One instance shared by all callers and returned as-is by Dic, so edits made through Dic's
	/// result show up in Lis and Tem.
	/// </summary>
	static protected Dictionary<string, SpineTemplate> msData = new Dictionary<string, SpineTemplate>();
	static protected bool msIsInit = false;
	static public Dictionary<string, SpineTemplate> Dic()
	{
		// First call only: the flag is raised before the entries are added, and later calls return
		// the existing dictionary untouched.
		if(!msIsInit)
		{
			msIsInit = true;
			#region
			// Each region creates a fresh object and reuses only the local variable. Because the
			// dictionary holds references, refilling one object would leave every key pointing at
			// the last record's values.
			SpineTemplate item = new SpineTemplate();
			item.key = "1001";
			item.SpinePath = "level_1001";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "30,-60";
			item.EditScale = 28f;
			// Add throws on a repeated key, so each new record needs a key not used above.
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1002";
			item.SpinePath = "level_1002";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-15,-60";
			item.EditScale = 20f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1003";
			item.SpinePath = "level_1003";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-4,-75";
			item.EditScale = 30f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1004";
			item.SpinePath = "level_1004";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-6,-90";
			item.EditScale = 23f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1005";
			item.SpinePath = "level_1005";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-4,-70";
			item.EditScale = 30f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1006";
			item.SpinePath = "level_1006";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "10,-85";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1007";
			item.SpinePath = "level_1007";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "15,-110";
			item.EditScale = 17f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1008";
			item.SpinePath = "level_1008";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "38,-65";
			item.EditScale = 15f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1009";
			item.SpinePath = "level_1009";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-25,-100";
			item.EditScale = 15f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1010";
			item.SpinePath = "level_1010";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "15,-75";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1011";
			item.SpinePath = "level_1011";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "0,-75";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1012";
			item.SpinePath = "level_1012";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			// The first EditPos value ranges from -40 (1017, 1024) up to 40 here, the largest in
			// the table.
			item.EditPos = "40,-135";
			item.EditScale = 19f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1013";
			item.SpinePath = "level_1013";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-4,-85";
			item.EditScale = 19f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1014";
			item.SpinePath = "level_1014";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-1,-70";
			item.EditScale = 20f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1015";
			item.SpinePath = "level_1015";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "2,-80";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1016";
			item.SpinePath = "level_1016";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-6,-70";
			item.EditScale = 23f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1017";
			item.SpinePath = "level_1017";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-40,-90";
			item.EditScale = 18f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1018";
			item.SpinePath = "level_1018";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-1,-30";
			item.EditScale = 17f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1019";
			item.SpinePath = "level_1019";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-1,-40";
			item.EditScale = 15f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1020";
			item.SpinePath = "level_1020";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "2,-40";
			item.EditScale = 14f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1021";
			item.SpinePath = "level_1021";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-11,-40";
			item.EditScale = 15f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1022";
			item.SpinePath = "level_1022";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-18,-75";
			item.EditScale = 15f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1023";
			item.SpinePath = "level_1023";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "3,-45";
			item.EditScale = 21f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1024";
			item.SpinePath = "level_1024";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-40,-50";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1025";
			item.SpinePath = "level_1025";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "6,-75";
			item.EditScale = 27f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1026";
			item.SpinePath = "level_1026";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-35,-55";
			item.EditScale = 14f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1027";
			item.SpinePath = "level_1027";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "3,-70";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1028";
			item.SpinePath = "level_1028";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "5,-65";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1029";
			item.SpinePath = "level_1029";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-4,-60";
			item.EditScale = 23f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1030";
			item.SpinePath = "level_1030";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "20,-80";
			item.EditScale = 23f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1031";
			item.SpinePath = "level_1031";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "20,-70";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1032";
			item.SpinePath = "level_1032";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "6,-23";
			item.EditScale = 16f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1033";
			item.SpinePath = "level_1033";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "1,-50";
			item.EditScale = 23f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1034";
			item.SpinePath = "level_1034";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-2,-55";
			item.EditScale = 17f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1035";
			item.SpinePath = "level_1035";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "5,-60";
			item.EditScale = 20f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1036";
			item.SpinePath = "level_1036";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-25,-75";
			item.EditScale = 17f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1037";
			item.SpinePath = "level_1037";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "8,-37";
			item.EditScale = 23f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1038";
			item.SpinePath = "level_1038";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-9,-55";
			item.EditScale = 27f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1039";
			item.SpinePath = "level_1039";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-15,-75";
			item.EditScale = 29f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1040";
			item.SpinePath = "level_1040";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-20,-70";
			item.EditScale = 19f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1041";
			item.SpinePath = "level_1041";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "0,-75";
			item.EditScale = 19f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1042";
			item.SpinePath = "level_1042";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "0,-20";
			item.EditScale = 11f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1043";
			item.SpinePath = "level_1043";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "28,-84";
			item.EditScale = 30f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1044";
			item.SpinePath = "level_1044";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "7,-80";
			item.EditScale = 23f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1045";
			item.SpinePath = "level_1045";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "16,-35";
			item.EditScale = 30f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1046";
			item.SpinePath = "level_1046";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			// This record has the table's largest EditScale (40) and its most negative second
			// EditPos value (-165).
			item.EditPos = "-4,-165";
			item.EditScale = 40f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1047";
			item.SpinePath = "level_1047";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "4,-75";
			item.EditScale = 22f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1048";
			item.SpinePath = "level_1048";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "0,-50";
			item.EditScale = 27f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1049";
			item.SpinePath = "level_1049";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "20,-80";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1050";
			item.SpinePath = "level_1050";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-25,-80";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1051";
			item.SpinePath = "level_1051";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "0,-35";
			item.EditScale = 15f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1052";
			item.SpinePath = "level_1052";
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "0,-83";
			item.EditScale = 28f;
			msData.Add(item.key, item);
			#endregion
			#region
			// Keys jump from 1052 to 1061, so Tem for 1053 through 1060 returns null. This record
			// and the next are the only ones with EffectType false, though they still carry the
			// same EffectName and DizzinessTime.
			item = new SpineTemplate();
			item.key = "1061";
			item.SpinePath = "level_1061";
			item.EffectType = false;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "0,-80";
			item.EditScale = 25f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1062";
			item.SpinePath = "level_1062";
			item.EffectType = false;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-20,-20";
			// 9 is the smallest EditScale in the table.
			item.EditScale = 9f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SpineTemplate();
			item.key = "1063";
			item.SpinePath = "level_1063";
			// The final record goes back to EffectType true.
			item.EffectType = true;
			item.EffectName = "Spine/dizziness/dizziness";
			item.DizzinessTime = 0.16f;
			item.EditPos = "-12,-40";
			item.EditScale = 11f;
			msData.Add(item.key, item);
			#endregion
		}
		// Returned whether or not this call did the filling, so callers always get the populated
		// table.
		return msData;
	}
	/// <summary>
	/// Builds an exact key by joining the arguments with colons and returns the matching record, or
	/// null. Tem(1001) and Tem("1001") both find the first record. Any call with two or more
	/// arguments puts a colon in the key and so never matches. With no arguments keys[0] throws
	/// IndexOutOfRangeException, and a null first argument throws on ToString.
	/// </summary>
	static public SpineTemplate Tem(params object[] keys)
	{
		Dic();
		// keys[0] seeds the builder, so the first segment has no leading colon.
		StringBuilder keySB = new StringBuilder(keys[0].ToString());
		// With one argument the loop is skipped and the key is that argument's text alone.
		if (keys.Length>1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				keySB.Append(":").Append(keys[i].ToString());
			}
		}
		SpineTemplate template;
		// TryGetValue avoids the exception an indexer would throw for a missing key and turns a
		// miss into a null result.
		if (msData.TryGetValue(keySB.ToString(),out template))
		{
			return template;
		}
		return null;
	}
}
