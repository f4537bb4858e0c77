// Stand-in for Unity's UnityEngine.SocialPlatforms.Impl namespace (imported by a script, no member used):
// plain data classes for achievements and user profiles.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile
    {
        public string userName { get; set; } = "";
        public string id { get; set; } = "";
        public override string ToString() => id + " - " + userName;
    }

    public class LocalUser : UserProfile
    {
    }
}
