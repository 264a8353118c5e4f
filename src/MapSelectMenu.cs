/*
 * Fills the child menu items from the pool's regular maps when the scene starts; debug maps are
 * not offered here.
 */
using UnityEngine;

namespace quicken
{
    public class MapSelectMenu : MonoBehaviour
    {
        /// <summary>
        /// pool of maps that are selectable
        /// </summary>
        [SerializeField] MapPool pool;
        
        /// <summary>
        /// menu items
        /// </summary>
        MapSelectMenuItem[] items;

        void Awake()
        {
            items = GetComponentsInChildren<MapSelectMenuItem>();
        }

        void Start()
        {
            for (var i = 0; i < items.Length; ++i)
            {
                var item = items[i];
                // Item i shows map i: with 5 items and 3 maps, items 3 and 4 are hidden, and maps
                // beyond the item count get no item.
                if (i < pool.maps.Length)
                {
                    item.Assign(pool.maps[i]);
                }
                else
                {
                    item.Hide();
                }
            }
        }
    }
}
