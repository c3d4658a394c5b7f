/*
 * Loads tank definitions for the player's vehicles, enemies and bosses from three JSON text assets
 * and serves per-tank stats from them. Each load method parses its asset, refills its list in file
 * order and logs the count, so a list index equals the entry's position in the file. The getters
 * turn a raw index, a VehicleType offset or the Profile's current vehicle into a list lookup, then
 * pass upgrade levels to TankInfo.GetStep. The getters index the lists directly, so the matching
 * load method must have run before any of them is called.
 */
using JetBrains.Annotations;
using UnityEngine;
using System.Collections.Generic;

public class DataManager : Singleton<DataManager> { 
	
	// Tank Data
	public List<TankInfo> listTankInfo;
	public List<TankInfo> listEnemiesInfo;
	public List<TankInfo> listBossInfo;

    /// <summary>
    /// None of the load methods fill these arrays; both are read through getters that return -1 for
    /// an index outside them.
    /// </summary>
    public int[] upgradeCosts;
	public int[] priceMaps;
	// Use this for initialization
	void Start () {

	}
	#region Load data
	
	/// <summary>
	/// ContextMenu adds the method to the component's Inspector menu, so it can be run in the
	/// editor as well as from code.
	/// </summary>
	[ContextMenu("LoadVehicles")]
	public void LoadVehicles()
	{
		// The asset must exist under a Resources folder; if it is missing, textAsset is null and
		// reading textAsset.text throws before any list is touched.
		TextAsset textAsset = Resources.Load("Vehicles") as TextAsset;
		JSONObject jsonObject = new JSONObject(textAsset.text);

		JSONObject json = jsonObject.GetField("vehicles");
		if (json != null)
		{
			if (listTankInfo == null)
			{
				listTankInfo = new List<TankInfo>();
			}
			// Clearing instead of appending lets the load run again without duplicating entries.
			listTankInfo.Clear();
			for (int i = 0; i < json.Count; i++)
			{
				TankInfo tankInfo = new TankInfo();

				tankInfo.name = json[i].GetField("name").str;
				tankInfo.description = json[i].GetField("description").str;
				tankInfo.priceCoin = (int) json[i].GetField("priceCoin").i;
				tankInfo.priceMoney = json[i].GetField("priceMoney").f;
				tankInfo.gunRatio = json[i].GetField("gunRatio").f;
				tankInfo.armorRatio = json[i].GetField("armorRatio").f;
				tankInfo.engineRatio = json[i].GetField("engineRatio").f;

				// If the entry has no "min" block, the assignment is skipped and min keeps
				// whatever value new TankInfo() gave it.
				JSONObject minO = json[i].GetField("min");
				if (minO)
				{
					// C# requires every field of this local struct to be set before it is copied,
					// so a field added to TankData must also be read here and in the other two
					// load methods.
					TankInfo.TankData data;
					data.damage = minO.GetField("damage").f;
					data.health = minO.GetField("health").f;
					data.acceleration = minO.GetField("acceleration").f;
					data.maxSpeed = minO.GetField("maxSpeed").f;
					data.brake = minO.GetField("brake").f;
					data.cooldown = minO.GetField("cooldown").f;
					tankInfo.min = data;
				}

				JSONObject maxO = json[i].GetField("max");
				if (maxO)
				{
					TankInfo.TankData data;
					data.damage = maxO.GetField("damage").f;
					data.health = maxO.GetField("health").f;
					data.acceleration = maxO.GetField("acceleration").f;
					data.maxSpeed = maxO.GetField("maxSpeed").f;
					data.brake = maxO.GetField("brake").f;
					data.cooldown = maxO.GetField("cooldown").f;
					tankInfo.max = data;
				}
				listTankInfo.Add(tankInfo);
			}
		}

		Debug.Log("Load Vehicles: " + listTankInfo.Count);
	}

	/// <summary>
	/// Parses like LoadVehicles, but enemy entries carry no price or ratio fields, so only name,
	/// description and the min and max blocks are read.
	/// </summary>
	[ContextMenu("LoadEnemies")]
	public void LoadEnemies()
	{
		TextAsset textAsset = Resources.Load("Enemies") as TextAsset;
		JSONObject jsonObject = new JSONObject(textAsset.text);

		JSONObject json = jsonObject.GetField("enemies");
		if (json != null)
		{
			if (listEnemiesInfo == null)
			{
				listEnemiesInfo = new List<TankInfo>();
			}
			listEnemiesInfo.Clear();
			for (int i = 0; i < json.Count; i++)
			{
				TankInfo tankInfo = new TankInfo();

				tankInfo.name = json[i].GetField("name").str;
				tankInfo.description = json[i].GetField("description").str;

				JSONObject minO = json[i].GetField("min");
				if (minO)
				{
					TankInfo.TankData data;
					data.damage = minO.GetField("damage").f;
					data.health = minO.GetField("health").f;
					data.acceleration = minO.GetField("acceleration").f;
					data.maxSpeed = minO.GetField("maxSpeed").f;
					data.brake = minO.GetField("brake").f;
					data.cooldown = minO.GetField("cooldown").f;
					tankInfo.min = data;
				}

				JSONObject maxO = json[i].GetField("max");
				if (maxO)
				{
					TankInfo.TankData data;
					data.damage = maxO.GetField("damage").f;
					data.health = maxO.GetField("health").f;
					data.acceleration = maxO.GetField("acceleration").f;
					data.maxSpeed = maxO.GetField("maxSpeed").f;
					data.brake = maxO.GetField("brake").f;
					data.cooldown = maxO.GetField("cooldown").f;
					tankInfo.max = data;
				}
				listEnemiesInfo.Add(tankInfo);
			}
		}

		Debug.Log("Load Enemies: " + listEnemiesInfo.Count);
	}

	[ContextMenu("LoadBossData")]
	public void LoadBossData()
	{
		TextAsset textAsset = Resources.Load("Bosses") as TextAsset;
		JSONObject jsonObject = new JSONObject(textAsset.text);

		JSONObject json = jsonObject.GetField("bosses");

		if (json != null)
		{
			if (listBossInfo == null)
			{
				listBossInfo = new List<TankInfo>();
			}
			listBossInfo.Clear();
			
			for (int i = 0; i < json.Count; i++)
			{
				TankInfo tankInfo = new TankInfo();

				tankInfo.name = json[i].GetField("name").str;
				tankInfo.description = json[i].GetField("description").str;

				JSONObject minO = json[i].GetField("min");
				if (minO)
				{
					TankInfo.TankData data;
					data.damage = minO.GetField("damage").f;
					data.health = minO.GetField("health").f;
					data.acceleration = minO.GetField("acceleration").f;
					data.maxSpeed = minO.GetField("maxSpeed").f;
					data.brake = minO.GetField("brake").f;
					data.cooldown = minO.GetField("cooldown").f;
					tankInfo.min = data;
				}

				JSONObject maxO = json[i].GetField("max");
				if (maxO)
				{
					TankInfo.TankData data;
					data.damage = maxO.GetField("damage").f;
					data.health = maxO.GetField("health").f;
					data.acceleration = maxO.GetField("acceleration").f;
					data.maxSpeed = maxO.GetField("maxSpeed").f;
					data.brake = maxO.GetField("brake").f;
					data.cooldown = maxO.GetField("cooldown").f;
					tankInfo.max = data;
				}
				listBossInfo.Add(tankInfo);
			}
		}

		Debug.Log("Load Boss: " + listBossInfo.Count);
	}
	#endregion
	
	#region Getter

	/// <summary>
	/// There is no bounds check, so an id outside the list throws from the List indexer.
	/// </summary>
	public TankInfo GetTankInfo(int id)
	{
		return listTankInfo[id];
	}
	
	/// <summary>
	/// Combines the selected vehicle's definition with its gun, armor and engine upgrade levels
	/// from the Profile, using the player level limit.
	/// </summary>
	public TankInfo.TankData GetCurrentTankData()
	{
		int tankIndex = Singleton<Profile>.Instance.CurrentVehicle;
		var tankInfo = listTankInfo[tankIndex];
		var data = Singleton<Profile>.Instance.GetUpgradeData(tankIndex);
		return tankInfo.GetStep(data.gunLevel, data.armorLevel, data.engineLevel, GameSettings.MAX_PLAYER_LEVEL);
	}

	public TankInfo.TankData GetEnemyTankData(VehicleType enemyType, int level)
	{
		// The enum value minus Enemy1 is the list index, so VehicleType members from Enemy1 on
		// must follow the entry order of the Enemies asset; Enemy1 + 2 reads entry 2. The same
		// level is passed for all three stats.
		var enemyTypeIndex = (int)enemyType - (int)VehicleType.Enemy1;
		var tankInfo = listEnemiesInfo[enemyTypeIndex];
		return tankInfo.GetStep(level, level, level, GameSettings.MAX_ENEMY_LEVEL);
	}

	public TankInfo.TankData GetBossData(VehicleType enemyType, int level)
	{
		// Bosses are offset from MineEnemy1 in the same way, so the boss enum values must match
		// the order of the Bosses asset.
		var index = (int)enemyType - (int)VehicleType.MineEnemy1;
		var tankInfo = listBossInfo[index];
		return tankInfo.GetStep(level, level, level, GameSettings.MAX_ENEMY_LEVEL);
	}

	public int GetUpgradeCost(int level)
	{
		// With a five-entry table, levels 0 to 4 return a cost, while 5 or -1 return -1.
		if (level > -1 && level < upgradeCosts.Length)
		{
			return upgradeCosts[level];
		}
		else
		{
			return -1;
		}
	}

	public int GetPriceMap(int map)
	{
		if (map > -1 && map < priceMaps.Length)
		{
			return priceMaps[map];
		}
		else
		{
			return -1;
		}
	}
  
	/// <summary>
	/// Sums every priceMaps entry and keeps 90 percent, truncated toward zero: entries 100 and 200
	/// give 300, and 0.90000004 × 300 becomes 270.
	/// </summary>
	public int GetCostUpgradeAll()
	{
		int total = 0;
		for (int i = 0; i < priceMaps.Length; i++)
		{
			total += priceMaps[i];
		}
		total = (int)(0.90000004f * total);
		return total;
	}
    #endregion

}
