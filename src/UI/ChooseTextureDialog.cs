/*
 * A paged texture picker over GameTextureManager's textures that uses a fixed grid whose child
 * count is the page size. Awake binds each grid button to choose the texture at the page offset
 * plus its sibling index, then hides the dialog, and every enable redraws the current page. Adding
 * a texture copies the chosen image into the persistent Textures folder under a free name, loads
 * it with a web request, registers it with the manager and redraws.
 */
using System.Collections;
using Assets.SimpleLocalization.Scripts;
using SFB;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UI
{
    public class ChooseTextureDialog : SingletonBehaviour<ChooseTextureDialog>
    {
        public TextMeshProUGUI pageText;
        private int _page;
        private int _pageCnt;
        public Transform grid;

        public int itemsPerPage => grid.childCount;

        protected override void Awake()
        {
            base.Awake();
            for (int i = 0; i < grid.childCount; i++)
            {
                // A captured copy, so each listener keeps its own child index.
                var childIndex = i;
                grid.GetChild(i).GetComponent<Button>().onClick
                    .AddListener(() => { OnTextureChosen(grid.GetChild(childIndex)); });
            }

            // Starts hidden; each later Show triggers OnEnable and therefore Refresh.
            gameObject.SetActive(false);
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            Refresh();
        }

        public void AddPage(int delta)
        {
            _page += delta;
            // Clamped to the page count from the last Refresh; for example, 25 textures and 10
            // slots give 3 pages, so the page stays within 0 to 2.
            _page = Mathf.Clamp(_page, 0, _pageCnt - 1);
            Refresh();
        }

        private void Refresh()
        {
            // The page count rounds up: 25 textures over 10 slots is 2.5, which gives 3.
            _pageCnt = Mathf.CeilToInt(
                (float)GameTextureManager.singleton.textures.Count / itemsPerPage);
            pageText.text = $"{_page + 1}/{_pageCnt}";

            // index walks the global texture list from this page's first entry, and slots past the
            // end of the list are hidden.
            for (int i = 0, index = itemsPerPage * _page; i < itemsPerPage; i++, index++)
            {
                if (index < GameTextureManager.singleton.textures.Count)
                {
                    grid.GetChild(i).gameObject.SetActive(true);

                    var image = grid.GetChild(i).GetChild(0).GetComponent<RawImage>();
                    // Shows the preview when one exists for this index, otherwise the full
                    // texture.
                    if (GameTextureManager.singleton.previews[index])
                        image.texture = GameTextureManager.singleton.previews[index];
                    else
                        image.texture = GameTextureManager.singleton.textures[index];
                    if (image.texture != null) Util.SizeToParent(image);

                    // The first defaultTextureCount entries get numbered localized names. Later
                    // entries are labelled custom and numbered from 1; for example, with 8
                    // defaults, index 9 shows custom2.
                    grid.GetChild(i).GetChild(1).GetComponent<TextMeshProUGUI>().text =
                        index < GameTextureManager.singleton.defaultTextureCount
                            ? LocalizationManager.Localize($"textureName{index + 1}")
                            : $"{LocalizationManager.Localize("custom")}{index + 1 - GameTextureManager.singleton.defaultTextureCount}";
                }
                else
                {
                    grid.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        public void OnTextureChosen(Transform image)
        {
            // Turns the slot back into a global index; for example, slot 3 on page 2 with 10 slots
            // gives 23.
            var index = itemsPerPage * _page + image.GetSiblingIndex();
            MaterialCustomizer.instance.ChangeTexture(index);
            Hide();
        }

        public void OnAddTextureClicked()
        {
            var path = StandaloneFileBrowser.OpenFilePanel(LocalizationManager.Localize("selectImage"), "", new[]
                {
                    new ExtensionFilter("", "png", "jpg", "jpeg")
                },
                false);
            // Returns without copying when no file was selected.
            if (path.Length == 0)
                return;

            if (!System.IO.Directory.Exists(Application.persistentDataPath + "/Textures"))
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/Textures");

            var dir = Application.persistentDataPath + "/Textures/" + System.IO.Path.GetFileName(path[0]);
            // Adds a counter prefix to the original name until the name is free, for example
            // a.png, then 1_a.png, then 2_a.png.
            for (int i = 1; System.IO.File.Exists(dir); i++)
                dir = Application.persistentDataPath + "/Textures/" + i + "_" + System.IO.Path.GetFileName(path[0]);
            System.IO.File.Copy(path[0], dir);

            StartCoroutine(AddTextureInternal(dir));
        }

        private IEnumerator AddTextureInternal(string path)
        {
            // The copied file is read back through a file URL so it is decoded into a texture. The
            // request is disposed when the coroutine finishes.
            using var request = UnityWebRequestTexture.GetTexture("file://" + path);
            yield return request.SendWebRequest();
            var texture = DownloadHandlerTexture.GetContent(request);
            GameTextureManager.singleton.AddTexture(texture, path);
            Refresh();
        }
    }
}
