/*
 * Holds the playable bunny skins and maps each BunnyId to its slot in the bunnies array. Only the
 * selected bunny is enabled. The selection is stored in PlayerDataManager, so Start re-applies the
 * saved choice after Awake has built the lookup.
 */
using UnityEngine;
using System.Collections.Generic;

public class BunniesManager : MonoBehaviour
{
	public enum BunnyId
	{
		FATBUNNY = 0,
		MANIACBUNNY,
		BONYBUNNY,
		FROSTYBUNNY,
		BOSSBUNNY,
		PRINCESSBUNNY,
		POOBUNNY,
		CLOWNBUNNY,
		BADBUNNY,
		GHOSTBUNNY,
		KUNGFUBUNNY,
		MIMEBUNNY,
		SHINYBUNNY,
		ROBOBUNNY,
		SPOOKYBUNNY,
		ASTROBUNNY,
		DUMMYBUNNY,
		SHADOWBUNNY,
		SAUDIGAMERBUNNY,
		RETROBUNNY,
		ZOMBIEBUNNY,
		CAVEBUNNY,
		ALIENBUNNY,
		GOTHBUNNY,
		GROOVYBUNNY,
		SIRBUNNY,
		SAMURAIBUNNY,
		GLADIATORBUNNY
	}

	private Dictionary<BunnyId,int> skinIndices = new Dictionary<BunnyId, int>();
	public Bunny[] bunnies;
	public static BunniesManager Instance;

	public BunnyId SelectedBunnyId{get{return PlayerDataManager.Instance.SelectedBunnyId;}}
	public Bunny SelectedBunny{get{return GetBunny(PlayerDataManager.Instance.SelectedBunnyId);}}

	void Awake()
	{
		Instance=this;
		LoadBunnies();
	}

	void Start()
	{
		SelectBunny(SelectedBunnyId);
	}

	public void SelectBunny(BunnyId id)
	{
		PlayerDataManager.Instance.SelectedBunnyId = id;
		DisableAllBunnies();
		SelectedBunny.Enable();
	}

	public void ToggleBunny()
	{
		// Steps to the next id by number and wraps at the array length; for example, with 5
		// bunnies id 4 goes to 0. This reaches every bunny only if the array holds ids 0 through
		// Length-1.
		BunnyId id = (BunnyId)(((int)SelectedBunnyId + 1) % bunnies.Length);

		SelectBunny(id);
	}

	public Bunny GetBunny(BunnyId id)
	{
		int skinIndex;
		bool bunnyFound = skinIndices.TryGetValue(id, out skinIndex);
		// Ids not present in the bunnies array return null.
		if(!bunnyFound){return null;}
		return bunnies[skinIndex];
	}

	void DisableAllBunnies()
	{
		foreach(Bunny bunny in bunnies)
		{
			bunny.Disable();
		}
	}

	void LoadBunnies()
	{
		for(int i=0;i<bunnies.Length;i++)
		{
			Bunny bunny = bunnies[i];
			// A repeated bunnyId throws here.
			skinIndices.Add(bunny.bunnyId, i);
		}
	}
}
