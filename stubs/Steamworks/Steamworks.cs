// Stand-in for the Facepunch.Steamworks package (namespaces Steamworks, Steamworks.Data). There is no Steam
// client here: SteamClient.Init throws as it does when Steam is not running, IsValid stays false, and the
// other members answer as an uninitialised client would (empty name, no avatar, nothing unlocked), so the
// game's own no-Steam branches run.
using System;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public struct SteamId
    {
    }

    public static class SteamClient
    {
        public static bool IsValid { get; private set; }

        /// <summary>Always fails: no Steam client runs on this machine.</summary>
        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            IsValid = false;
            throw new Exception("Steam client is not running (SteamApi_Init failed)");
        }

        public static void Shutdown() => IsValid = false;

        /// <summary>The Steam persona name; empty without Steam.</summary>
        public static string Name => "";

        public static SteamId SteamId => default;
    }

    public static class SteamFriends
    {
        /// <summary>No Steam: no avatar.</summary>
        public static Task<Image?> GetLargeAvatarAsync(SteamId steamId) => Task.FromResult<Image?>(null);

        /// <summary>No Steam overlay: does nothing.</summary>
        public static void OpenWebOverlay(string url, bool modal = false) { }
    }

    public static class SteamApps
    {
        /// <summary>No Steam: not on any beta branch.</summary>
        public static string CurrentBetaName => null;
    }
}

namespace Steamworks.Data
{
    public struct Achievement
    {
        public string Identifier { get; }

        public Achievement(string name) => Identifier = name;

        /// <summary>Unlocked on Steam; always false without Steam.</summary>
        public bool State => false;

        /// <summary>Unlocks it on Steam; without Steam nothing is stored and it returns false.</summary>
        public bool Trigger(bool apply = true) => false;

    }

    public struct Color
    {
        public byte r, g, b, a;
    }

    public struct Image
    {
        public uint Width;
        public uint Height;
        public byte[] Data;

        public Color GetPixel(int x, int y)
        {
            int i = (y * (int)Width + x) * 4;
            return new Color { r = Data[i], g = Data[i + 1], b = Data[i + 2], a = Data[i + 3] };
        }
    }
}
