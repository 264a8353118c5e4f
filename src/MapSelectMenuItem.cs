/*
 * Menu button that shows an assigned map's display name and loads that map when submitted; Hide
 * deactivates it until the next Assign.
 */
using UnityEngine;
using TMPro;
using Rewired;

namespace quicken{
    public class MapSelectMenuItem : GenericButton
    {
        private TextMeshProUGUI label;
        private MapConfig map;
        void Awake()
        {
            label = GetComponentInChildren<TextMeshProUGUI>();
        }

        public void Assign(MapConfig map)
        {
            this.map = map;
            label.text = map.displayName;
            this.gameObject.SetActive(true);
        }
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        protected override void Submit()
        {
            // Loads whichever map the most recent Assign stored.
            MapLoader.LoadMap(map);
        }
    }
}
