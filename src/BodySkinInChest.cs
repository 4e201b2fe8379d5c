/*
 * Chest reveal element for a body skin; it adds nothing to its SkinsInChest base.
 */
using UnityEngine;

public class BodySkinInChest : SkinsInChest
{
}
