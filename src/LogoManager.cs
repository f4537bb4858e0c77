using System;
using System.Collections.Generic;
using System.IO;
using Assets.SimpleLocalization.Scripts;
using Cysharp.Threading.Tasks;
using SFB;
using Steamworks;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class LogoManager : SingletonBehaviour<LogoManager>
{
    public static Action<Texture> onLogoChanged;
    public Transform grid;

    public List<Texture> logos => GameTextureManager.singleton.logos;

    private bool _init;
    private int _customLogoCnt;

    protected void Init()
    {
        _init = true;
        for (int i = 0; i < grid.childCount - 1; i++) // 减去加号按钮
        {
            int index = i;
            // index is copied into a local so each lambda captures its own cell rather than the
            // shared loop variable; _init ensures listeners are added only once.
            grid.GetChild(i).GetComponent<Button>().onClick.AddListener(() => { OnLogoChosen(grid.GetChild(index)); });
        }
    }

    public async UniTask LoadAvatarAsCustomLogo()
    {
        Steamworks.Data.Image? avatarOpt = await SteamFriends.GetLargeAvatarAsync(SteamClient.SteamId);

        // Path.GetFileName on a fixed name yields avatar.png, so each call writes to the same
        // file.
        var path = Application.persistentDataPath + "/Textures/" + Path.GetFileName("avatar.png");
        if (avatarOpt != null)
        {
            Steamworks.Data.Image avatar = (Steamworks.Data.Image)avatarOpt;

            // Create a new Texture2D
            var texture = new Texture2D((int)avatar.Width, (int)avatar.Height, TextureFormat.RGBA32, false, true);

            for (int x = 0; x < texture.width; x++)
            {
                for (int y = 0; y < texture.height; y++)
                {
                    Steamworks.Data.Color pixel = avatar.GetPixel(x, y);
                    // Flips the image vertically by writing row y to height - y - 1, and scales
                    // each 0-255 channel to the 0-1 range Color expects.
                    texture.SetPixel(x, texture.height - y - 1, new Color(pixel.r / 255f, pixel.g / 255f, 
                        pixel.b / 255f, pixel.a / 255f));
                }
            }

            texture.Apply();
            
            if (!Directory.Exists(Application.persistentDataPath + "/Textures"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/Textures");
            }
            
            File.WriteAllBytes(path, texture.EncodeToPNG());
            // The temporary texture is destroyed after encoding; the logo that is shown is
            // reloaded from the PNG by AddTextureInternal, which also selects it.
            Destroy(texture);
            await AddTextureInternal(path, true);
        }
    }

    private void OnEnable()
    {
        if (!_init)
        {
            Init();
        }
        
        Refresh();
    }

    // 刷新Logo列表
    private void Refresh()
    {
        // Cells are filled in list order, so a logo's list index equals its cell's sibling index,
        // which is the value OnLogoChosen saves.
        for (int i = 0; i < logos.Count; i++)
        {
            grid.GetChild(i).gameObject.SetActive(true);
            grid.GetChild(i).GetComponentInChildren<RawImage>().texture = logos[i];
        }

        // Leftover cells before the add button are hidden; the add button itself is not touched.
        for (int i = logos.Count; i < grid.childCount - 1; i++)
        {
            grid.GetChild(i).gameObject.SetActive(false);
        }
    }

    public void OnCustomLogoDeleted()
    {
        // The custom logo is taken to be the last entry of logos.
        logos.RemoveAt(logos.Count - 1);
        Util.DeleteKey("CustomLogo");

        // After the removal, logos.Count equals the deleted logo's old index, so a saved index
        // equal to it means the deleted logo was chosen, and the choice falls back to index 0.
        if (DataSerializer.Load("ChosenLogoIndex", 0) == logos.Count)
        {
            DataSerializer.Save("ChosenLogoIndex", 0);
            onLogoChanged?.Invoke(logos[0]);
        }
        
        Refresh();
    }

    public void OnLogoChosen(Transform image)
    {
        DataSerializer.Save("ChosenLogoIndex", image.GetSiblingIndex());
        onLogoChanged?.Invoke(image.GetComponentInChildren<RawImage>().texture);
        gameObject.SetActive(false);
    }

    public void OnAddTextureClicked()
    {
        // Every cell except the add button is already filled, leaving no slot for another logo.
        if (logos.Count >= grid.childCount - 1)
        {
            Toast.instance.Show(LocalizationManager.Localize("noMoreMaterial"), 3f);
            return;
        }

        string[] paths = StandaloneFileBrowser.OpenFilePanel(LocalizationManager.Localize("selectImage"), "", new[] { new ExtensionFilter("", "png", "jpg", "jpeg") }, false);
        if (paths.Length > 0)
        {
            if (!Directory.Exists(Application.persistentDataPath + "/Textures"))
            {
                Directory.CreateDirectory(Application.persistentDataPath + "/Textures");
            }
            
            var path = Application.persistentDataPath + "/Textures/" + Path.GetFileName(paths[0]);
            // A file of the same name already in Textures is kept rather than overwritten, and
            // that copy is what gets loaded.
            if (!File.Exists(path))
            {
                File.Copy(paths[0], path);
            }

            // Forget starts the load without awaiting it; the grid refreshes when the request
            // completes.
            AddTextureInternal(path).Forget();
        }
    }

    private async UniTask AddTextureInternal(string path, bool setChosen = false)
    {
        if (!string.IsNullOrEmpty(path))
        {
            using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture("file://" + path))
            {
                await uwr.SendWebRequest();

                Texture tex = DownloadHandlerTexture.GetContent(uwr);
                logos.Add(tex);
                Util.SetString("CustomLogo", path);
                Refresh();
                
                if (setChosen)
                {
                    // With setChosen the new logo is picked at once, which saves its index, raises
                    // onLogoChanged and closes the panel.
                    OnLogoChosen(grid.GetChild(logos.Count - 1));
                }
            }
        }
    }
}
