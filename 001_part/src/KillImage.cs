using System;

// A kill medal image in the kill feed.
[Serializable]
public class KillImage
{
}
