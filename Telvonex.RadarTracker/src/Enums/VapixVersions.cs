namespace Telvonex.RadarTracker.Enums
{
    /// <summary>
    /// The HTTP API versions a device reports; compared with the int Device.VapixVersion.
    /// </summary>
    public static class VapixVersions
    {
        public const int Vapix2 = 2;
        public const int Vapix3 = 3;
    }
}
