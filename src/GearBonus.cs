/*
 * Three gear bonus grades; a default-initialised value is Bad, the zero member.
 */
using UnityEngine;

public enum GearBonus
{
	Bad,
	Good,
	Perfect
}
