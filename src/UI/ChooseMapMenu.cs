/*
 * A map selection menu that creates one MapUIItem per configured map in Awake and re-initializes
 * each item from its data every time the menu is enabled. Awake also configures the static
 * RuntimePreviewGenerator for orthographic previews with a transparent background from a fixed
 * direction, which applies to any previews rendered afterwards.
 */
using System;
using UnityEngine;

namespace UI
{
    public class ChooseMapMenu : MonoBehaviour
    {
        /// <summary>
        /// Serializable so map entries can be edited in the inspector as part of mapItems.
        /// </summary>
        [Serializable]
        public class MapItem
        {
            public int id;
            public string title;
            public int researchPrice;
            public Sprite icon;
        }

        public MapItem[] mapItems;

        public Transform container;
        public MapUIItem itemPrefab;

        private MapUIItem[] _uiItems;

        private void Awake()
        {
            RuntimePreviewGenerator.PreviewDirection = new Vector3(-1, -0.5f, -1);
            RuntimePreviewGenerator.BackgroundColor = Color.clear;
            RuntimePreviewGenerator.OrthographicMode = true;
            _uiItems = new MapUIItem[mapItems.Length];
            for (int i = 0; i < mapItems.Length; i++)
                _uiItems[i] = Instantiate(itemPrefab, container);
        }

        private void OnEnable()
        {
            for (int i = 0; i < mapItems.Length; i++)
                _uiItems[i].Init(mapItems[i]);
        }
    }
}
