/*
 * Pairs a name with video parameters; the name is private and surfaces only through ToString, so
 * the profile displays as its name.
 */
#nullable enable
using Telvonex.RadarTracker.Configuration;

namespace Telvonex.RadarTrackingTrayApp.Settings
{
    internal sealed class VideoProfile
    {
        public VideoProfile(string name, VideoParameters parameters)
        {
            this.Name = name;
            this.VideoParameters = parameters;
        }

        public VideoParameters VideoParameters { get; }
        private string Name { get; }
        public override string ToString() => this.Name;
    }
}
