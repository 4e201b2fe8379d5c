/*
 * Chest reveal element for a gun skin; it adds nothing to its SkinsInChest base.
 */
using UnityEngine;

public class GunSkinInChest : SkinsInChest
{
}
