/*
 * Holds a fixed table of sound settings keyed by strings of the form "Category:name", filled once
 * on first use and shared by every caller. Lis and Tem both call Dic before reading, so the table
 * is filled no matter which entry point runs first. Tem joins its arguments with colons for an
 * exact lookup. Lis turns them into a colon-delimited prefix and collects every matching entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System;

public class SoundTemplate
{
	/// <summary>
	/// Lookup key in the shared table; in every entry the part after the colon equals Name.
	/// </summary>
	public string key;
	public string MutexSoundID;
	public string MutexAndStopSoundID;
	/// <summary>
	/// Only SFX:coinin sets this above zero (0.1f); every other entry leaves it at 0.
	/// </summary>
	public float MutexGapTime;
	public string Name;
	public float Delay;
	/// <summary>
	/// Only BGM:bg sets this to true.
	/// </summary>
	public bool IsLoop;
	public float Volume;

	/// <summary>
	/// Returns every entry whose key begins with the given segments, in the dictionary's
	/// enumeration order. Adding a colon on both sides makes matches whole-segment. For example,
	/// Lis("SFX","write") builds "SFX:write:", which matches "SFX:write:" but not
	/// "SFX:write_noink:". With no arguments the prefix is empty and every entry is returned; a
	/// null argument throws on ToString.
	/// </summary>
	static public List<SoundTemplate> Lis(params object[] keys)
	{
		Dic();
		string kk = string.Empty;
		for (int i = 0; i < keys.Length;i++)
		{
			kk = kk + keys[i].ToString() + ":";
		}
		List<SoundTemplate> _template = new List<SoundTemplate>();
		foreach (var item in msData)
		{
			if ((item.Key + ":").StartsWith(kk))
			{
				_template.Add(item.Value);
			}
		}
		return _template;
	}
	/// <summary>
	/// Shared by all callers; Dic returns this same instance, so changes made through it are seen
	/// by Lis and Tem.
	/// </summary>
	static protected Dictionary<string, SoundTemplate> msData = new Dictionary<string, SoundTemplate>();
	static protected bool msIsInit = false;
	static public Dictionary<string, SoundTemplate> Dic()
	{
		if(!msIsInit)
		{
			// Raised before filling, so later calls skip the block and return the table already
			// built.
			msIsInit = true;
			#region
			SoundTemplate item = new SoundTemplate();
			item.key = "Common:button";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "button";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "BGM:bg";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "bg";
			item.Delay = 0;
			item.IsLoop = true;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:write";
			// The two write entries are the only ones with a MutexSoundID, and each names its own
			// key.
			item.MutexSoundID = "SFX:write";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "write";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:write_noink";
			item.MutexSoundID = "SFX:write_noink";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "write_noink";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:star";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "star";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:slide";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "slide";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:complete";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "complete";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:coinin";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0.1f;
			item.Name = "coinin";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:rocker";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "rocker";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:fullcoin";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "fullcoin";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:crash";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "crash";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
			#region
			item = new SoundTemplate();
			item.key = "SFX:hit";
			item.MutexSoundID = "";
			item.MutexAndStopSoundID = "";
			item.MutexGapTime = 0f;
			item.Name = "hit";
			item.Delay = 0;
			item.IsLoop = false;
			item.Volume = 1f;
			msData.Add(item.key, item);
			#endregion
		}
		return msData;
	}
	/// <summary>
	/// Joins the arguments with colons and looks up that exact key, returning null when it is
	/// absent. Tem("SFX","hit") looks up "SFX:hit", and Tem("SFX:hit") reaches the same entry.
	/// Calling it with no arguments throws, since keys[0] is read unconditionally.
	/// </summary>
	static public SoundTemplate Tem(params object[] keys)
	{
		Dic();
		StringBuilder keySB = new StringBuilder(keys[0].ToString());
		if (keys.Length>1)
		{
			for (int i = 1; i < keys.Length; i++)
			{
				keySB.Append(":").Append(keys[i].ToString());
			}
		}
		SoundTemplate template;
		if (msData.TryGetValue(keySB.ToString(),out template))
		{
			return template;
		}
		return null;
	}
}
