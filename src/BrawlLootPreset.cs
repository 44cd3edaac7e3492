/*
 * Serializable data: three loot tiers, an attachment preset and a redo chance.
 */
using System;

[Serializable]
public class BrawlLootPreset
{
	public LootPreset highLoots;

	public LootPreset medLoots;

	public LootPreset lowLoots;

	public LootPreset attachLoot;

	public float redoChance;
}
