using UnityEngine;

public class InventoryController : MonoBehaviour
{
	public static InventoryItem[] itemList;
}
