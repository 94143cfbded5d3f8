/*
 * Enumerates three store portals by implicit value: Apple zero, Play one, Bazaar two.
 */
using UnityEngine;

public enum PortalNames
{
	Apple,
	Play,
	Bazaar
}
