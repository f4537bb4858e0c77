/*
 * Keeps the game's texture lists, plus a reverse map from a texture to its index in textures, so
 * items can refer to textures by int. Textures added at runtime are appended together with their
 * file paths. Save stores those paths, and Awake reloads them from disk in a coroutine that sets
 * isReady when done. Indices must stay stable across sessions, so a path that fails to load still
 * takes a slot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ToolBox.Serialization;
using UI;
using UnityEngine;
using UnityEngine.Networking;

public class GameTextureManager : SingletonBehaviour<GameTextureManager>
{
    public bool isReady = false;

    public List<Texture> previews;
    public List<Texture> textures;
    public List<Texture> normalMaps;
    public List<Texture> logos;
    public List<Texture> floors;
    public List<Texture> wallpapers;
    public List<Sprite> attrPics;

    /// <summary>
    /// Built-in textures are mapped in Awake, and later ones as they are added or loaded.
    /// </summary>
    private Dictionary<Texture, int> _textureToId = new();
    /// <summary>
    /// Number of built-in textures, counted before any custom ones are appended.
    /// </summary>
    public int defaultTextureCount;

    private List<string> _customTexturePaths;

    public void Save()
    {
        DataSerializer.Save("CustomTextures", _customTexturePaths);
    }

    protected override void Awake()
    {
        base.Awake();
        for (var i = 0; i < textures.Count; i++)
        {
            _textureToId[textures[i]] = i;
        }

        defaultTextureCount = textures.Count;

        if (DataSerializer.HasKey("CustomTextures"))
        {
            _customTexturePaths = DataSerializer.Load("CustomTextures", (List<string>)null);
        }
        else
            _customTexturePaths = new List<string>();
        StartCoroutine(LoadCustomTextures());
    }

    public void AddTexture(Texture texture, string path)
    {
        // Keeps previews and normalMaps the same length as textures. A custom texture has no
        // preview and reuses the first normal map.
        previews.Add(null);
        textures.Add(texture);
        _textureToId[texture] = textures.Count - 1;
        _customTexturePaths ??= new List<string>();
        _customTexturePaths.Add(path);
        normalMaps.Add(normalMaps[0]);
    }

    public Texture GetTextureById(int id)
    {
        if (id < 0 || id >= textures.Count) return null;
        return textures[id];
    }

    public int GetIdByTexture(Texture texture2D)
    {
        // The dictionary indexer throws for a texture that was never registered, including the
        // null slots left by failed loads.
        return _textureToId[texture2D];
    }

    private IEnumerator LoadCustomTextures()
    {
        if (Util.HasKey("CustomLogo"))
            yield return AddTextureInternal(logos, Util.GetString("CustomLogo", ""));
        if (_customTexturePaths.Count > 0)
            yield return AddTextureInternal(textures, _customTexturePaths.ToArray());
        if (textures.Count > previews.Count)
        {
            // Pads previews and normalMaps to cover the loaded slots, so lookups by the same index
            // stay in range.
            for (var i = previews.Count; i < textures.Count; i++)
            {
                previews.Add(null);
                normalMaps.Add(normalMaps[0]);
            }
        }

        isReady = true;
    }

    private IEnumerator AddTextureInternal(List<Texture> listToAdd, params string[] path)
    {
        foreach (var fileName in path)
        {
            if (System.IO.File.Exists(fileName))
            {
                using var request = UnityWebRequestTexture.GetTexture("file://" + fileName);
                yield return request.SendWebRequest();
                // A failed request adds null, so the slot is still taken; null entries are kept
                // out of the id map.
                var textureToAdd = request.result == UnityWebRequest.Result.Success ? DownloadHandlerTexture.GetContent(request) : null;
                listToAdd.Add(textureToAdd);
                if (textureToAdd && listToAdd == textures) _textureToId[textureToAdd] = textures.Count - 1;
            }
            else
            {
                listToAdd.Add(null); // a deleted file, like an unreadable one, keeps its place, so the saved ids after it stay
            }
        }
    }
}
