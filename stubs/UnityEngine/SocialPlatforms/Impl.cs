// Stand-in for Unity's UnityEngine.SocialPlatforms.Impl namespace (imported by a script, no member used):
// plain data classes for achievements and user profiles.
using System;

namespace UnityEngine.SocialPlatforms.Impl
{
    public class UserProfile
    {
        public string userName { get; set; } = "";
        public string id { get; set; } = "";
        public bool isFriend { get; set; }
        public Texture2D image { get; set; }
        public override string ToString() => id + " - " + userName;
    }

    public class LocalUser : UserProfile
    {
        public bool authenticated { get; set; }
        public bool underage { get; set; }
    }

    public class Achievement
    {
        public Achievement() { }
        public Achievement(string id, double percentCompleted) { this.id = id; this.percentCompleted = percentCompleted; }
        public string id { get; set; }
        public double percentCompleted { get; set; }
        public bool completed => percentCompleted >= 100.0;
        public bool hidden { get; set; }
        public DateTime lastReportedDate { get; set; }
    }
}
