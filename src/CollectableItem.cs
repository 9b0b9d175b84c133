// A pickup the drone collects on contact.
using UnityEngine;

public class CollectableItem : MonoBehaviour
{
    public enum CollectableItemType
    {
        Money,
        Health
    }

    public CollectableItemType Type;
}
