/*
 * Keeps OrderedPackList and the packs' placement in the scene in step while the store is
 * reordered. ReOrderPacks swaps a named pack into the first slot, and ReOrderActivePacks swaps
 * unlocked packs with later locked ones so that locked packs come first. Every swap exchanges the
 * two objects' parents and world positions through SwitchPackPositions and then mirrors the swap
 * in the list.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Scroll controller for the store that orders the packs shown
/// </summary>
public class StoreScrollItemController : ScrollItemController
{
	public List<PackController> OrderedPackList;
	public string m_UnlockAllPack = "UnlockAll";

	/********************************* FUNCTIONS *********************************/

	/// <summary>
	/// Moves the requested pack to the first position
	/// </summary>
	public void ReOrderPacks(string packName)
	{
		if(!string.IsNullOrEmpty(packName))
		{
			PackController requestedPack = null;
			// Slot 0 is read before the search, so an empty list throws an out-of-range exception
			// even when no name matches.
			PackController firstPack = OrderedPackList[0];
			foreach(PackController pack in OrderedPackList)
			{
				// Matches on the GameObject name and takes the first hit; if that pack is already
				// first, it is swapped with itself.
				if(pack.name == packName)
				{
					requestedPack = pack;
					break;
				}
			}

			if(requestedPack != null && firstPack != null)
			{
				SwitchPackPositions(requestedPack.gameObject, firstPack.gameObject);
				int index = OrderedPackList.IndexOf(requestedPack);
				OrderedPackList[index] = firstPack;
				OrderedPackList[0] = requestedPack;
			}
		}
	}

	/// <summary>
	/// Moves unlocked packs behind the locked ones
	/// </summary>
	public void ReOrderActivePacks()
	{
		PackController[] packs = OrderedPackList.ToArray();
		for(int i = 0; i < packs.Length; i++)
		{
			PackController pack = packs[i];
			// The UnlockAll pack is never moved by this pass. Example with U for unlocked and L
			// for locked: [U1,L1,U2,L2] becomes [L1,U1,U2,L2] at i=0, then [L1,L2,U2,U1] at i=1,
			// and stops at i=2 because no locked pack follows.
			if(!pack.name.Equals(m_UnlockAllPack) && pack.Pack.IsUnlocked)
			{
				int lockedIndex = GetNextLockedPackPosition(packs, i);
				if(lockedIndex != -1)
				{
					SwitchPackPositions(pack.gameObject, packs[lockedIndex].gameObject);
					packs[i] = packs[lockedIndex];
					packs[lockedIndex] = pack;
					OrderedPackList[i] = packs[i];
					OrderedPackList[lockedIndex] = pack;
				}
			}
		}
	}

	private int GetNextLockedPackPosition(PackController[] orderedPacks, int currentIndex)
	{
		int position = -1;
		// Starts at currentIndex, which the caller has already found unlocked, so any hit is a
		// later slot; -1 means no locked pack remains.
		for(int i = currentIndex; i < orderedPacks.Length; i++)
		{
			if(!orderedPacks[i].Pack.IsUnlocked)
			{
				return i;
			}
		}
		return position;
	}

	private void SwitchPackPositions(GameObject pack1, GameObject pack2)
	{
		// Pack1's position is copied before it moves. Parents are swapped first and world
		// positions set afterwards, so reparenting does not change where each pack ends up.
		Vector3 pack1Position = new Vector3(pack1.transform.position.x, pack1.transform.position.y, pack1.transform.position.z);
		Transform pack1Parent = pack1.gameObject.transform.parent;
		Transform pack2Parent = pack2.gameObject.transform.parent;
		pack1.gameObject.transform.parent = pack2Parent;
		pack2.gameObject.transform.parent = pack1Parent;
		pack1.transform.position = new Vector3(pack2.transform.position.x, pack2.transform.position.y, pack2.transform.position.z);
		pack2.transform.position = new Vector3(pack1Position.x, pack1Position.y, pack1Position.z);
	}
}
