// Stand-in for the StandaloneFileBrowser package (namespace SFB): no OS dialog here. OpenFilePanel returns
// the paths the host queued with StandaloneFileBrowser.SetNextPaths for the next dialog (each queued answer
// is used once), or no path (the player cancelled) when nothing is queued.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        private static readonly Queue<string[]> _answers = new Queue<string[]>();

        static StandaloneFileBrowser()
        {
            UnityHost.onReset += () => _answers.Clear();
        }

        /// <summary>Host side: the paths the next file dialog answers with (call again to queue more dialogs).</summary>
        public static void SetNextPaths(params string[] paths) => _answers.Enqueue(paths ?? Array.Empty<string>());

        /// <summary>The queued answer, or an empty array (cancelled) when none is queued.</summary>
        public static string[] OpenFilePanel(string title, string directory, ExtensionFilter[] extensions, bool multiselect)
        {
            if (_answers.Count == 0) return Array.Empty<string>();
            var paths = _answers.Dequeue();
            if (!multiselect && paths.Length > 1) paths = new[] { paths[0] };
            return paths;
        }
    }
}
