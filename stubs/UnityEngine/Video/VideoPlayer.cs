// Stand-in for Unity's UnityEngine.Video: the VideoSource enum.
using System;

namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip = 0, Url = 1 }
}
