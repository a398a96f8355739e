/*
 * The kind of channel a device is reached over. The COM device casts WelratorChannelType to it by
 * number: default, operation panel, programmer device, other.
 */
internal enum ChannelKind
{
    Default,
    S7OnHMI,
    S7Online,
    Other
}
